/*
 * A plain item that pairs an icon URL with a display name, both stored as strings with no
 * validation or change notification.
 */
using TrainSelectApp.Model;

namespace TrainSelectApp.Views
{
    public class MoreItem
    {
        private string iconUrl;

        public string IconUrl
        {
            get { return iconUrl; }
            set { iconUrl = value; }
        }

        private string itemName;

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }
    }
}
