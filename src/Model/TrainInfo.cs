using System.Collections.Generic;

namespace TrainSelectApp.Model
{
    /// <summary>
    /// Plain holder for one train. Counts, times and distances are strings, so they compare and
    /// sort as text unless parsed. TicketInfo and StopDetails stay null until assigned.
    /// </summary>
    public class TrainInfo
    {
        /// <summary>
        /// 车次中文代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 出发站
        /// </summary>
        public string StartStop { get; set; }
        /// <summary>
        /// 终点站
        /// </summary>
        public string StopStop { get; set; }
        /// <summary>
        /// 车次派发站
        /// </summary>
        public string Style { get; set; }
        /// <summary>
        /// 途经站个数
        /// </summary>
        public string StopCount { get; set; }
        /// <summary>
        /// 出发时间
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// 达到时间
        /// </summary>
        public string StopTime { get; set; }
        /// <summary>
        /// 总时间
        /// </summary>
        public string TotalTime { get; set; }
        /// <summary>
        /// 总里程
        /// </summary>
        public string TotalRoad { get; set; }

        /// <summary>
        /// 余票信息
        /// </summary>
        public TicketInfo TicketInfo { get; set; }

        /// <summary>
        /// 途经站集合
        /// </summary>
        public List<StopDetail> StopDetails { get; set; }

        



    }
}
