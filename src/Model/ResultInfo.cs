/*
 * Holds a total count and a list of TrainInfo entries as plain settable properties, with nothing
 * keeping the two consistent.
 */
using System.Collections.Generic;

namespace TrainSelectApp.Model
{
    public class ResultInfo
    {
        private int _total;

        public int Total
        {
            get { return _total; }
            set { _total = value; }
        }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private List<TrainInfo> _trainInfos;

        public List<TrainInfo> TrainInfos
        {
            get { return _trainInfos; }
            set { _trainInfos = value; }
        }
    }
}
