/*
 * Lets any element shown inside a PopupCotainer close that popup itself, through an extension
 * method that climbs the element's parent chain.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrainSelectApp.UserControls
{
    public static class PopupManager
    {
        public static void CloseMeAsPopup(this FrameworkElement popupContent)
        {
            Grid PopupChild = popupContent.Parent as Grid;
            if (PopupChild != null)
            {
                Grid PopupHost = PopupChild.Parent as Grid;
                if (PopupHost != null)
                {
                    Grid LayoutRoot = PopupHost.Parent as Grid;
                    if (LayoutRoot != null)
                    {
                        // The popup closes only when the parents are exactly Grid, Grid, Grid and
                        // then a PopupCotainer; if any level differs or is null, the call does
                        // nothing.
                        PopupCotainer container = LayoutRoot.Parent as PopupCotainer;
                        if (container != null)
                        {
                            container.Close();
                        }
                    }
                }
            }
        }
    }
}
