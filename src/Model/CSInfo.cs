using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace TrainSelectApp.Model
{
    /// <summary>
    /// With no Name given, the mapped table is called CSInfo.
    /// </summary>
    [Table]
    /// <summary>
    /// 车型信息类
    /// 车型编号、名称及内容
    /// </summary>
    public class CSInfo
    {
        /// <summary>
        /// Backs the primary key, so a duplicate CSID makes SubmitChanges fail.
        /// </summary>
        private string csid;
        /// <summary>
        /// 车型编号
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public string CSID
        {
            get { return csid; }
            set { csid = value; }
        }
        private string csname;
        /// <summary>
        /// 车型名称
        /// </summary>
        [Column]
        public string CSName
        {
            get { return csname; }
            set { csname = value; }
        }
        private string cscontent;
        [Column]
        public string CSContent
        {
            get { return cscontent; }
            set { cscontent = value; }
        }
    }
}
