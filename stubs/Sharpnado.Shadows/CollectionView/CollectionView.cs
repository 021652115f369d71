// Stand-in for Sharpnado.CollectionView's CollectionView, DraggableViewCell and their enums,
// written for this project. The platform shows the items and reports taps and drops through
// TapItem and MoveItem.
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Sharpnado.CollectionView
{
    public enum CollectionViewLayout
    {
        Horizontal,
        Vertical
    }

    public enum DragAndDropTrigger
    {
        LongTap,
        Pan
    }

    public enum DragAndDropDirection
    {
        Free,
        VerticalOnly
    }

    /// <summary>
    /// A list of ItemTemplate cells, one per item of ItemsSource, that the user can tap and reorder.
    /// </summary>
    public class CollectionView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CollectionView));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CollectionView));

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(CollectionView));

        public static readonly BindableProperty DragAndDropEndedCommandProperty =
            BindableProperty.Create(nameof(DragAndDropEndedCommand), typeof(ICommand), typeof(CollectionView));

        public static readonly BindableProperty EnableDragAndDropProperty =
            BindableProperty.Create(nameof(EnableDragAndDrop), typeof(bool), typeof(CollectionView), false);

        public static readonly BindableProperty DisableScrollProperty =
            BindableProperty.Create(nameof(DisableScroll), typeof(bool), typeof(CollectionView), false);

        public static readonly BindableProperty CollectionLayoutProperty =
            BindableProperty.Create(nameof(CollectionLayout), typeof(CollectionViewLayout), typeof(CollectionView), CollectionViewLayout.Horizontal);

        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(CollectionView), 0.0);

        public static readonly BindableProperty ItemWidthProperty =
            BindableProperty.Create(nameof(ItemWidth), typeof(double), typeof(CollectionView), 0.0);

        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(int), typeof(CollectionView), 0);

        public static readonly BindableProperty CollectionPaddingProperty =
            BindableProperty.Create(nameof(CollectionPadding), typeof(Thickness), typeof(CollectionView), default(Thickness));

        public static readonly BindableProperty DragAndDropDirectionProperty =
            BindableProperty.Create(nameof(DragAndDropDirection), typeof(DragAndDropDirection), typeof(CollectionView), DragAndDropDirection.Free);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Run with the tapped item.
        /// </summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        /// <summary>
        /// Run after a dragged item has been dropped at its new place in ItemsSource.
        /// </summary>
        public ICommand DragAndDropEndedCommand
        {
            get => (ICommand)GetValue(DragAndDropEndedCommandProperty);
            set => SetValue(DragAndDropEndedCommandProperty, value);
        }

        public bool EnableDragAndDrop
        {
            get => (bool)GetValue(EnableDragAndDropProperty);
            set => SetValue(EnableDragAndDropProperty, value);
        }

        public bool DisableScroll
        {
            get => (bool)GetValue(DisableScrollProperty);
            set => SetValue(DisableScrollProperty, value);
        }

        public CollectionViewLayout CollectionLayout
        {
            get => (CollectionViewLayout)GetValue(CollectionLayoutProperty);
            set => SetValue(CollectionLayoutProperty, value);
        }

        public double ItemHeight
        {
            get => (double)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public double ItemWidth
        {
            get => (double)GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        public int ItemSpacing
        {
            get => (int)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        public Thickness CollectionPadding
        {
            get => (Thickness)GetValue(CollectionPaddingProperty);
            set => SetValue(CollectionPaddingProperty, value);
        }

        public DragAndDropTrigger DragAndDropTrigger { get; set; }

        public DragAndDropDirection DragAndDropDirection
        {
            get => (DragAndDropDirection)GetValue(DragAndDropDirectionProperty);
            set => SetValue(DragAndDropDirectionProperty, value);
        }

        /// <summary>
        /// What the platform calls when the user taps an item's cell.
        /// </summary>
        public void TapItem(object item)
        {
            if (TapCommand?.CanExecute(item) == true)
                TapCommand.Execute(item);
        }

        /// <summary>
        /// What the platform calls when the user drops the item at index from onto index to
        /// (only while EnableDragAndDrop): moves it in the bound list, then runs
        /// DragAndDropEndedCommand.
        /// </summary>
        public void MoveItem(int from, int to)
        {
            if (!EnableDragAndDrop)
                return;

            var items = (IList)ItemsSource;
            var item = items[from];
            items.RemoveAt(from);
            items.Insert(to, item);
            if (DragAndDropEndedCommand?.CanExecute(null) == true)
                DragAndDropEndedCommand.Execute(null);
        }
    }

    /// <summary>
    /// An item cell that can be dragged; IsDragAndDropping is true while it is.
    /// </summary>
    public class DraggableViewCell : ViewCell
    {
        public static readonly BindableProperty IsDragAndDroppingProperty =
            BindableProperty.Create(nameof(IsDragAndDropping), typeof(bool), typeof(DraggableViewCell), false);

        public bool IsDragAndDropping
        {
            get => (bool)GetValue(IsDragAndDroppingProperty);
            set => SetValue(IsDragAndDroppingProperty, value);
        }
    }
}
