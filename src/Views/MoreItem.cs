using TrainSelectApp.Model;

namespace TrainSelectApp.Views
{
    /// <summary>
    /// One entry of a "more" menu, holding an icon path and a caption.
    /// </summary>
    public class MoreItem
    {
        private string iiconUrl;

        public string IconUrl
        {
            get { return iiconUrl; }
            set { iiconUrl = value; }
        }

        private string itemName;

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }
    }
}
