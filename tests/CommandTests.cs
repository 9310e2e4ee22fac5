/*
 * Tests three helpers: relay commands run a delegate and answer CanExecute from an optional
 * predicate, the help process opens a help file with hh, and pairs compare by value.
 */
using System.Diagnostics;
using System.IO;
using Viz.Help;
using Xunit;

namespace Viz.Tests
{
    public class CommandTests
    {
        [Fact]
        public void RelayCommandsRunTheirDelegateAndAnswerFromTheirPredicate()
        {
            var runs = 0;
            // The predicate is asked again on each CanExecute, so after one run runs is 1 and the
            // command refuses.
            var command = new RelayCommand(() => runs++, () => runs < 1);
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
            Assert.False(command.CanExecute(null));
            Assert.True(new RelayCommand(() => { }).CanExecute(null));

            string last = null;
            var typed = new RelayCommand<string>(text => last = text, text => text != "no");
            typed.Execute("yes");
            Assert.Equal("yes", last);
            Assert.True(typed.CanExecute("yes"));
            Assert.False(typed.CanExecute("no"));
            // A non-string argument fails CanExecute when a predicate is set, yet passes when none
            // is.
            Assert.False(typed.CanExecute(42));
            Assert.True(new RelayCommand<string>(text => { }).CanExecute(42));

            var number = -1;
            var counter = new RelayCommand<int>(n => number = n, n => n == 0);
            // For an int command, null acts as 0 here: the predicate n == 0 holds and Execute
            // stores 0 over the -1.
            Assert.True(counter.CanExecute(null));
            counter.Execute(null);
            Assert.Equal(0, number);
        }

        [Fact]
        public void HelpProcessOpensTheHelpFileWithHh()
        {
            ProcessStartInfo topic = HelpManager.CreateHelpProcess(42, "Viz.chm");

            Assert.Equal("hh", topic.FileName);
            Assert.Equal("-800 -mapid 42 Viz.chm", topic.Arguments);
            Assert.Equal(Path.GetDirectoryName(typeof(HelpManager).Assembly.Location), topic.WorkingDirectory);
            // Without a topic id the -mapid part is left out.
            Assert.Equal("-800 Viz.chm", HelpManager.CreateHelpProcess("Viz.chm").Arguments);
        }

        [Fact]
        public void PairsCompareByValue()
        {
            Assert.True(new Pair<string>("a", "b") == new Pair<string>("a", "b"));
            // Order counts: (1, 2) and (2, 1) are unequal.
            Assert.True(new Pair<int>(1, 2) != new Pair<int>(2, 1));
            Assert.False(new Pair<int>(1, 2) != new Pair<int>(1, 2));
        }
    }
}
