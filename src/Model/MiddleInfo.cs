/*
 * Holds one summary of a journey with transfers as plain properties, each a direct get/set over a
 * private field with no validation, defaults or change notification. Apart from the integer
 * transfer count, every value is kept as a string, including total time and total fare, so any
 * parsing or formatting is left to whoever fills or reads it.
 */
using System;

namespace TrainSelectApp.Model
{
    public class MiddleInfo
    {
        /// <summary>
        /// 类型
        /// </summary>
        private MiddleType type;

        public MiddleType MiddleType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 列车号
        /// </summary>
        private string trainCodes;

        public string TrainCodes
        {
            get { return trainCodes; }
            set { trainCodes = value; }
        }

        /// <summary>
        /// 乘车站
        /// </summary>
        private string trainStops;

        public string TrainStops
        {
            get { return trainStops; }
            set { trainStops = value; }
        }

        /// <summary>
        /// 换乘次数
        /// </summary>
        private int changeCount;

        /// <summary>
        /// The only numeric property; it stays 0 until it is set.
        /// </summary>
        public int ChangeCount
        {
            get { return changeCount; }
            set { changeCount = value; }
        }

        /// <summary>
        /// 换乘站范围
        /// </summary>
        private string range;

        public string Range
        {
            get { return range; }
            set { range = value; }
        }

        /// <summary>
        /// 总时间
        /// </summary>
        private string time;

        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// 总票价
        /// </summary>
        private string money;

        public string Money
        {
            get { return money; }
            set { money = value; }
        }
    }
}
