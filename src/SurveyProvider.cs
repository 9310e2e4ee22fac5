/*
 * Keeps one list of surveys of both kinds, unique by Id, and hands out the 2D and 3D subsets
 * filtered by type. Adding a survey whose Id is already present does nothing, and removal works by
 * Id.
 */
using System.Collections.ObjectModel;
using Callemex;

namespace Viz
{
    public class SurveyProvider : ISurveyProvider
    {
        private ObservableCollection<Survey> _surveyData = new ObservableCollection<Survey>();

        public SurveyProvider()
        {
        }

        #region ISurveyProvider Members

        public ObservableCollection<Survey> Surveys
        {
            get { return _surveyData; }
        }

        public ObservableCollection<Survey3D> Surveys3D
        {
            get
            {
                // A new collection is built on every read, so items added to it never reach
                // _surveyData, and it does not see later changes.
                var result = new ObservableCollection<Survey3D>();
                foreach (var survey in Surveys)
                {
                    var survey3D = survey as Survey3D;
                    if (!ReferenceEquals(survey3D, null))
                    {
                        result.Add(survey3D);
                    }
                }
                return result;
            }
        }

        public ObservableCollection<Survey2D> Surveys2D
        {
            get
            {
                var result = new ObservableCollection<Survey2D>();
                foreach (var survey in Surveys)
                {
                    var survey2D = survey as Survey2D;
                    if (!ReferenceEquals(survey2D, null))
                    {
                        result.Add(survey2D);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// A linear scan that returns the position of the first survey with this Id, or -1.
        /// </summary>
        private int FindSurvey(int id)
        {
            for (var index = 0; index < _surveyData.Count; ++index)
            {
                if (_surveyData[index].Id == id) return index;
            }
            return -1;
        }

        public void Add3DSurvey(int id, string name, Interval<float> inlineRange, Interval<float> crosslineRange)
        {
            // With a duplicate Id the call returns without changing the existing survey, even if
            // the name or ranges differ.
            if (FindSurvey(id) != -1) return;
            var survey = new Survey3D();
            survey.Id = id;
            survey.Name = name;
            survey.InlineRange = inlineRange;
            survey.CrosslineRange = crosslineRange;
            // Origin, Size, Angle and SampleCount keep their defaults: origin 0, size 1 by 1, and
            // one sample per axis.
            _surveyData.Add(survey);
        }

        public void Add2DSurvey(int id, string name, Interval<float> shotPointRange)
        {
            // 2D and 3D surveys share one Id space, so a 2D survey cannot reuse the Id of a 3D
            // survey.
            if (FindSurvey(id) != -1) return;
            var survey = new Survey2D();
            survey.Id = id;
            survey.Name = name;
            survey.ShotPointRange = shotPointRange;
            _surveyData.Add(survey);
        }

        public void RemoveSurvey(int id)
        {
            int index = FindSurvey(id);
            // Unknown Ids are ignored.
            if (index != -1)
            {
                _surveyData.RemoveAt(index);
            }
        }

        #endregion
    }
}
