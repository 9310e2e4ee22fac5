/*
 * Parses the command-line arguments, uses a slice picker over a mock survey to display one slice,
 * loads the named fault file into the shared model, and then prints the slices, the faults and
 * each intersection's segments.
 */
using System;
using System.Globalization;
using Callemex.Core.Geometry;
using Callemex.Dal.Fault;
using Viz;

namespace FaultSlice
{
    /// <summary>Does a host application's part: picks a slice of the Golden survey, loads a fault and prints their intersection.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Without a fault path the program prints usage and exits with code 2; a finished run
            // returns 0.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: FaultSlice.exe fault.xml [X|Y|Z] [slice index]");
                return 2;
            }

            var model = new Model();
            var picker = new SlicePickerViewModel(MockSurveyProvider.CreateTestProvider(), model);
            Viz.Settings.View.Default.FaultIntersections = true;
            // The axis name is matched case-insensitively, so "z" works, and it defaults to Y.
            picker.Axis = args.Length > 1 ? (Axis)Enum.Parse(typeof(Axis), args[1], true) : Axis.Y;
            // With no index given, the middle slice is used: SliceMin 0 and SliceMax 100 give 50.
            picker.Slice = args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : (picker.SliceMin + picker.SliceMax) / 2;
            picker.DisplaySliceCommand.Execute(null);
            model.FaultModelAdapter.AddFault(args[0]);

            foreach (Slice slice in model.Slices)
            {
                Console.WriteLine("Slice: " + slice.Description);
            }
            if (model.Faults.Count == 0)
            {
                Console.WriteLine("No fault was loaded from " + args[0]);
            }
            foreach (ZFault fault in model.Faults)
            {
                Console.WriteLine("Fault: " + fault.Name);
            }
            Console.WriteLine("Fault intersections: " + model.FaultIntersections.Count);
            foreach (FaultIntersection intersection in model.FaultIntersections)
            {
                Console.WriteLine("  " + intersection.ZFault.Name + ":");
                var points = intersection.LineSet.Points;
                // Points are read in pairs as segment endpoints; with 5 points, point 4 is
                // skipped.
                for (int i = 0; i + 1 < points.Count; i += 2)
                {
                    Console.WriteLine("    " + Format(points[i]) + " - " + Format(points[i + 1]));
                }
            }
            return 0;
        }

        private static string Format(DiscretePoint3D point)
        {
            // The invariant culture keeps the period as the decimal separator; X 12.3456 prints as
            // 12.35.
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.###})", point.X, point.Y, point.Z);
        }
    }
}
