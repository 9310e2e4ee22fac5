/*
 * Exposes surveys as observable collections with get-only properties: a general Surveys list plus
 * separate Surveys3D and Surveys2D lists.
 */
using System.Collections.ObjectModel;

namespace Viz
{
    /// <summary>
    /// Interface to survey store.
    /// </summary>
    public interface ISurveyProvider
    {
        ObservableCollection<Callemex.Survey> Surveys { get; }
        ObservableCollection<Callemex.Survey3D> Surveys3D { get; }
        ObservableCollection<Callemex.Survey2D> Surveys2D { get; }
    }
}
