namespace TrainSelectApp.Model
{
    /// <summary>
    /// Each seat or berth class is held as a string, so whatever text was supplied is shown as is,
    /// with no parsing or range check.
    /// </summary>
    public class TicketInfo
    {
        /// <summary>
        /// 硬座
        /// </summary>
        public string YingZuo { get; set; }
        /// <summary>
        /// 软座
        /// </summary>
        public string RuanZuo { get; set; }
        /// <summary>
        /// 硬卧上
        /// </summary>
        public string YingWoShang { get; set; }
        /// <summary>
        /// 硬卧中
        /// </summary>
        public string YingWoZhong { get; set; }
        /// <summary>
        /// 硬卧下
        /// </summary>
        public string YingWoXia { get; set; }
        /// <summary>
        /// 软卧下
        /// </summary>
        public string RuanWoXia { get; set; }
        /// <summary>
        /// 软卧上
        /// </summary>
        public string RuanWoShang { get; set; }
    }
}
