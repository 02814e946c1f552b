/*
 * Holds the details of one stop on a train's route: a database id, the city, the departure and
 * arrival times, the distance and the elapsed time. Times, distance and duration are all kept as
 * text, so nothing here parses or checks their format.
 */
namespace TrainSelectApp.Model
{
    public class StopDetail
    {
        //数据库序列
        private int _stopId;
        //城市名称
        private string _city;
        //开点时间
        private string _startTime;
        //停点时间
        private string _stopTime;
        //里程（公里）
        private string _mileCount;
        //历时（小时）
        private string _timeCount;

        public int StopID
        {
            get { return _stopId; }
            set { _stopId = value; }
        }
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }
        public string StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        public string StopTime
        {
            get { return _stopTime; }
            set { _stopTime = value; }
        }
        public string MileCount
        {
            get { return _mileCount; }
            set { _mileCount = value; }
        }
        public string TimeCount
        {
            get { return _timeCount; }
            set { _timeCount = value; }
        }
    }
}
