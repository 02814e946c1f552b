using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace TrainSelectApp.Model
{
    /// <summary>
    /// 乘车常识类
    /// 常识编号、名称及内容
    /// With no Name given, the mapped table is called CSInfo.
    /// </summary>
    [Table]
    public class CSInfo
    {
        /// <summary>
        /// Backs the primary key, so a duplicate CSID makes SubmitChanges fail.
        /// </summary>
        private string csid;
        /// <summary>
        /// 常识编号
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public string CSID
        {
            get { return csid; }
            set { csid = value; }
        }
        private string csname;
        /// <summary>
        /// 常识名称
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
