/*
 * Maps the app's local LINQ to SQL database. TrainDataContext opens the database file and exposes
 * two tables, stops and CSInfo entries. StopInfo is the stop row, with an integer key the database
 * assigns and a station name.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace TrainSelectApp.Model
{
    public class TrainDataContext : DataContext
    {
        /// <summary>
        /// The isostore: prefix places the database file in the app's isolated storage. The base
        /// constructor receives this path whatever string the caller passes.
        /// </summary>
        public static readonly string connStr = "isostore:/TrainApp.sdf";

        public TrainDataContext(string connstr)
            : base(connStr)
        { }

        public Table<StopInfo> StopInfos;
        public Table<CSInfo> CSInfos;
    }

    /// <summary>
    /// 车站信息类
    /// </summary>
    [TableAttribute]
    public class StopInfo
    {
        /// <summary>
        /// Marked as an identity primary key, so new rows get their StopID from the database
        /// instead of from code.
        /// </summary>
        private int stopid;
        /// <summary>
        /// 车站id
        /// </summary>
        [ColumnAttribute(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity")]
        public int StopID
        {
            get { return stopid; }
            set { stopid = value; }
        }

        private string stopname;
        /// <summary>
        /// 车站名称
        /// </summary>
        [ColumnAttribute]
        public string StopName
        {
            get { return stopname; }
            set { stopname = value; }
        }
    }
}
