/*
 * Base type for surveys: an id, a name, and the seismic attributes that each SeismicData adds
 * itself to when it is built.
 */
namespace Callemex
{
    public abstract class Survey
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The property is get-only, so this collection instance is fixed; callers can add or
        /// remove items but cannot replace the collection.
        /// </summary>
        private System.Collections.ObjectModel.Collection<SeismicData> _seismicAttributes = new System.Collections.ObjectModel.Collection<SeismicData>();

        public System.Collections.ObjectModel.Collection<SeismicData> SeismicAttributes
        {
            get { return _seismicAttributes; }
        }
    }
}
