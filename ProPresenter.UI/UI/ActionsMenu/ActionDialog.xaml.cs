/*
 * A popup placed by a custom callback. Show stores the side and the alignments, then opens the
 * popup against a target element. Place puts the popup just outside the chosen side and aligns it
 * along the other axis. UpdatePlacementTarget retargets a popup that is already open.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ProPresenter.UI.ActionsMenu
{
    /// <summary>The action editor's popup: on a side of the action (the placement), lined up along it as the alignments say.</summary>
    public partial class ActionDialog : Popup
    {
        /// <summary>
        /// Left or Right puts the popup beside the target; Top puts it above, and any other mode
        /// puts it below.
        /// </summary>
        private PlacementMode _side;
        private HorizontalAlignment _horizontal;
        private VerticalAlignment _vertical;

        public ActionDialog()
        {
            InitializeComponent();
            Placement = PlacementMode.Custom;
            CustomPopupPlacementCallback = Place;
        }

        public void Show(FrameworkElement target, PlacementMode side, HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            _side = side;
            _horizontal = horizontal;
            _vertical = vertical;
            UpdatePlacementTarget(target);
            IsOpen = true;
        }

        /// <summary>Follows the action to where it is shown now.</summary>
        public void UpdatePlacementTarget(FrameworkElement target)
        {
            PlacementTarget = target;
            // Changing a placement property makes the open popup run the placement callback again
            // against the new target.
            HorizontalOffset = HorizontalOffset == 0 ? 0.01 : 0; // moves the open popup to the new place
        }

        private CustomPopupPlacement[] Place(Size popup, Size target, Point offset)
        {
            // Free space on each axis sets the alignment. With a target 200 wide and a popup 120
            // wide, Center gives x = 40, Right gives 80 and anything else gives 0. The side chosen
            // below then overrides x or y.
            var x = Along(target.Width - popup.Width, _horizontal == HorizontalAlignment.Center, _horizontal == HorizontalAlignment.Right);
            var y = Along(target.Height - popup.Height, _vertical == VerticalAlignment.Center, _vertical == VerticalAlignment.Bottom);
            switch (_side)
            {
                case PlacementMode.Left:
                    x = -popup.Width;
                    break;
                case PlacementMode.Right:
                    x = target.Width;
                    break;
                case PlacementMode.Top:
                    y = -popup.Height;
                    break;
                default:
                    y = target.Height;
                    break;
            }
            // A single candidate position with no preferred axis.
            return new[] { new CustomPopupPlacement(new Point(x, y), PopupPrimaryAxis.None) };
        }

        private static double Along(double free, bool center, bool end) => center ? free / 2 : end ? free : 0;
    }
}
