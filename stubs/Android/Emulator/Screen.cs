// Stand-in written for this project: the phone's text screen. It prints what is shown (dialogs,
// popups, the Shell flyout, the page, toasts, the loading text) and keeps what can be tapped or
// typed into on the top layer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Xamarin.Forms;

namespace Android.Emulator
{
    internal sealed partial class Screen
    {
        private static readonly ConditionalWeakTable<Element, Dictionary<object, View>> ItemViews = new ConditionalWeakTable<Element, Dictionary<object, View>>();
        private static readonly Dictionary<Type, FieldInfo[]> Fields = new Dictionary<Type, FieldInfo[]>();
        private readonly Dictionary<object, string> names = new Dictionary<object, string>();
        private readonly PhonePlatform platform;
        private List<string> lines = new List<string>();
        private List<Target> targets = new List<Target>();
        private bool interactive = true;
        private int indent;
        private int inItem;

        private Screen(PhonePlatform platform)
        {
            this.platform = platform;
        }

        public string Text => string.Join("\n", lines);

        /// <summary>What can be tapped on the top layer, first match first.</summary>
        public List<Target> Targets => targets;

        public List<Input> Inputs { get; } = new List<Input>();

        public List<Dialog> TopDialog { get; } = new List<Dialog>();

        /// <summary>A modal dialog or a popup is shown: the app waits for the user.</summary>
        public bool AwaitsUser { get; private set; }

        public static bool Matches(string text, string wanted)
        {
            return text != null && string.Equals(text.Trim(), wanted.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static string LabelText(Label label)
        {
            return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
        }

        public static Screen Render(DeviceState device)
        {
            var screen = new Screen(device.Platform);
            screen.Draw(device);
            return screen;
        }

        private void Draw(DeviceState device)
        {
            if (device.AppEnded)
            {
                lines.Add("home screen: the app is closed");
                return;
            }
            if (device.OtherApp != null)
            {
                lines.Add(device.OtherApp + "  (back returns to the app)");
                interactive = false;
            }
            foreach (var dialog in device.Dialogs.Where(d => d.Modal).Reverse().ToList())
            {
                dialog.Describe(lines);
                AwaitsUser = true;
                if (interactive)
                {
                    TopDialog.Add(dialog);
                    interactive = false;
                }
            }
            DrawPopups();
            var shell = platform?.Application.MainPage as Shell;
            Name(shell);
            if (shell != null && shell.FlyoutIsPresented)
            {
                lines.Add("flyout:");
                indent++;
                var controller = (IShellController)shell;
                foreach (var view in new[] { controller.FlyoutHeader, controller.FlyoutContent, controller.FlyoutFooter })
                {
                    if (view != null)
                    {
                        Walk(view);
                    }
                }
                indent--;
                interactive = false;
            }
            var page = platform?.CurrentPage;
            if (page != null)
            {
                Layout(page);
                lines.Add("page: " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? string.Empty : " \"" + page.Title + "\""));
                indent++;
                Walk(page);
                indent--;
            }
            var now = DateTime.UtcNow;
            foreach (var toast in device.Toasts.ToList())
            {
                if (toast.Until < now && toast.Shown)
                {
                    device.Toasts.Remove(toast);
                    continue;
                }
                lines.Add("toast: " + toast.Toast.Text);
            }
            foreach (var dialog in device.Dialogs.Where(d => !d.Modal))
            {
                dialog.Describe(lines);
            }
        }

        /// <summary>Lays the page out on the 360x640 screen, as the platform's layout pass does.</summary>
        private void Layout(Page page)
        {
            platform.RealiseTree(page);
            page.Layout(new Rectangle(0, 0, PlatformServices.ScreenWidth, PlatformServices.ScreenHeight));
            ForceLayout(page);
        }

        private static void ForceLayout(Element element)
        {
            (element as Layout)?.ForceLayout();
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                ForceLayout(child);
            }
        }

        private void Line(string text)
        {
            lines.Add(new string(' ', 2 * indent) + text);
        }

        private void Name(object owner)
        {
            if (owner == null || owner.GetType().Assembly == typeof(View).Assembly)
            {
                return;
            }
            FieldInfo[] fields;
            lock (Fields)
            {
                if (!Fields.TryGetValue(owner.GetType(), out fields))
                {
                    var list = new List<FieldInfo>();
                    for (var type = owner.GetType(); type != null && type.Assembly != typeof(View).Assembly; type = type.BaseType)
                    {
                        list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => typeof(Element).IsAssignableFrom(f.FieldType)));
                    }
                    Fields[owner.GetType()] = fields = list.ToArray();
                }
            }
            foreach (var field in fields)
            {
                var value = field.GetValue(owner);
                if (value != null && !names.ContainsKey(value))
                {
                    names[value] = field.Name;
                }
            }
        }

        private string NameOf(object element)
        {
            return element != null && names.TryGetValue(element, out var name) ? name : null;
        }

        /// <summary>
        /// A button without text goes by its x:Name or AutomationId, else by the app's own control that holds it
        /// (e.g. ForwardButton), else by its image's file name.
        /// </summary>
        private string Caption(View button, ImageSource image)
        {
            if ((NameOf(button) ?? button.AutomationId) is string name)
            {
                return name;
            }
            var page = button.Parent;
            while (page != null && !(page is Page))
            {
                page = page.Parent;
            }
            for (Element e = button; page != null && e != page; e = e.Parent)
            {
                if (e.GetType().Assembly == page.GetType().Assembly)
                {
                    return e.GetType().Name;
                }
            }
            return image is FileImageSource file ? System.IO.Path.GetFileNameWithoutExtension(file.File) : "button";
        }

        private bool Visible(VisualElement element)
        {
            if (!element.IsVisible || element.Opacity <= 0 || element.HeightRequest == 0 || element.WidthRequest == 0)
            {
                return false;
            }
            if (element.Width < 0)
            {
                return true;
            }
            // Off the screen (moved away by a translation) is not shown, unless it can scroll into view.
            double x = 0, y = 0;
            for (Element e = element; e is VisualElement v && !(e is Page); e = e.Parent)
            {
                if (e != element && (e is ScrollView || e is ItemsView || e is ListView || e is Sharpnado.CollectionView.CollectionView))
                {
                    return true;
                }
                x += v.X + v.TranslationX;
                y += v.Y + v.TranslationY;
            }
            return x < PlatformServices.ScreenWidth && y < PlatformServices.ScreenHeight && x + element.Width > 0 && y + element.Height > 0;
        }

        private void Walk(Element element)
        {
            Name(element);
            if (element is VisualElement visual && !Visible(visual))
            {
                return;
            }
            if (WalkLibrary(element) || DrawHybridWebView(element))
            {
                return;
            }
            if (element is View view && !(view is Button || view is ImageButton || view is InputView) && Tappable(view) is Action tap)
            {
                var texts = view is Label tapped ? new List<string> { LabelText(tapped) } : Collapse(view);
                var name = NameOf(view) ?? view.AutomationId;
                Line("[" + (texts.Count > 0 ? string.Join(" | ", texts) : name ?? view.GetType().Name) + "]");
                AddTarget(tap, texts.Concat(new[] { string.Join(" | ", texts), name, view.GetType().Name }).ToArray());
                return;
            }
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        Line(text);
                    }
                    return;
                case Button button:
                    Line("[" + (button.Text ?? Caption(button, button.ImageSource)) + "]" + (button.IsEnabled ? string.Empty : " (disabled)"));
                    // A tap here raises only Clicked and then the view's touch command, while a
                    // touch on a real Android button also raises Pressed and Released around the
                    // click.
                    AddTarget(button.IsEnabled ? () => { button.SendClicked(); Effects(button); } : null, button.Text, Caption(button, button.ImageSource));
                    return;
                case ImageButton imageButton:
                    Line("[" + Caption(imageButton, imageButton.Source) + "]");
                    AddTarget(imageButton.IsEnabled ? () => imageButton.SendClicked() : null, Caption(imageButton, imageButton.Source));
                    return;
                case InputView input:
                    DrawInput(input);
                    return;
                case Image image when inItem > 0 && image.IsSet(VisualElement.IsVisibleProperty) && image.Source is FileImageSource file:
                    // An image that a list item shows or hides (a check mark) is part of what it says.
                    Line(System.IO.Path.GetFileNameWithoutExtension(file.File));
                    return;
                case WebView web:
                    DrawWebView(web);
                    return;
                case ListView list:
                    DrawListView(list);
                    return;
                case ItemsView items:
                    DrawItemsView(items);
                    return;
                case SwipeView swipe:
                    // A disabled swipe view does not swipe open.
                    foreach (var item in swipe.LeftItems.Concat(swipe.RightItems).OfType<SwipeItem>().Where(i => swipe.IsEnabled))
                    {
                        Line("[" + item.Text + "] (swipe)");
                        AddTarget(() => ((IMenuItemController)item).Activate(), item.Text);
                    }
                    Walk(swipe.Content);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child);
            }
        }

        /// <summary>Walks the children into their own lines and hands back those lines.</summary>
        private List<string> Collapse(Element element)
        {
            var outer = lines;
            var outerIndent = indent;
            lines = new List<string>();
            indent = 0;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child);
            }
            var inner = lines;
            lines = outer;
            indent = outerIndent;
            return inner;
        }

        /// <summary>What a tap on the view does: its tap gestures and touch effect, if it has any.</summary>
        private Action Tappable(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var effect = TouchCommand(view);
            if (taps.Count == 0 && effect == null || !view.IsEnabled)
            {
                return null;
            }
            return () =>
            {
                foreach (var tap in taps)
                {
                    tap.SendTapped(view);
                }
                effect?.Invoke();
            };
        }

        private void Effects(View view)
        {
            TouchCommand(view)?.Invoke();
        }

        private void AddTarget(Action tap, params string[] keys)
        {
            if (interactive && tap != null)
            {
                targets.Add(new Target(keys.Where(k => !string.IsNullOrWhiteSpace(k)).ToList(), tap));
            }
        }

        private void DrawInput(InputView input)
        {
            var name = NameOf(input);
            var placeholder = input.Placeholder;
            var text = input.Text ?? string.Empty;
            if (input is Entry entry && entry.IsPassword)
            {
                text = new string('*', text.Length);
            }
            Line((name ?? placeholder ?? input.GetType().Name) + " = " + text + (input.IsReadOnly || !input.IsEnabled ? " (read-only)" : string.Empty));
            if (interactive && !input.IsReadOnly && input.IsEnabled)
            {
                Inputs.Add(new Input(new[] { name, placeholder }.Where(k => !string.IsNullOrEmpty(k)).ToList(), value =>
                {
                    platform.Focus(input);
                    input.Text = input.MaxLength >= 0 && value.Length > input.MaxLength ? value.Substring(0, input.MaxLength) : value;
                }));
            }
        }

        private void DrawListView(ListView list)
        {
            var controller = (IListViewController)list;
            if (controller.HeaderElement is View header)
            {
                Walk(header);
            }
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < items.Count; i++)
            {
                var cell = items[i];
                int index = i;
                DrawItem(list, index, () => cell is ViewCell viewCell ? CollapseItem(viewCell.View) : cell is TextCell textCell ? new List<string> { textCell.Text, textCell.Detail } : new List<string>(), () => list.NotifyRowTapped(index, cell));
            }
            if (controller.FooterElement is View footer)
            {
                Walk(footer);
            }
        }

        private void DrawItemsView(ItemsView items)
        {
            if (items is StructuredItemsView structured && structured.Header is View header)
            {
                Walk(header);
            }
            var list = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (list.Count == 0 && items.EmptyView != null)
            {
                if (items.EmptyView is View empty)
                {
                    // The platform makes the empty view a child of the list: it binds to the list's context.
                    if (empty.Parent == null)
                    {
                        items.AddLogicalChild(empty);
                    }
                    Walk(empty);
                }
                else
                {
                    Line(items.EmptyView.ToString());
                }
            }
            var views = ItemViews.GetOrCreateValue(items);
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                DrawItem(items, i, () => items.ItemTemplate == null ? new List<string> { item?.ToString() } : CollapseItem(ItemView(items, views, item, items.ItemTemplate)), () =>
                {
                    if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                    {
                        // Whatever the selection mode, a tap sets SelectedItem, while a real
                        // CollectionView in Multiple mode adds the tapped item to SelectedItems
                        // instead.
                        selectable.SelectedItem = item;
                    }
                });
            }
            if (items is StructuredItemsView footed && footed.Footer is View footer)
            {
                Walk(footer);
            }
        }

        /// <summary>The view an item template makes for the item, kept while the item is shown.</summary>
        private View ItemView(Element owner, Dictionary<object, View> views, object item, DataTemplate template)
        {
            if (item == null || !views.TryGetValue(item, out var view))
            {
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, owner);
                }
                var content = template.CreateContent();
                view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                view.Parent = owner;
                if (item != null)
                {
                    views[item] = view;
                }
            }
            platform.RealiseTree(view);
            view.Layout(new Rectangle(0, 0, PlatformServices.ScreenWidth, view.Measure(PlatformServices.ScreenWidth, double.PositiveInfinity).Request.Height));
            return view;
        }

        private List<string> CollapseItem(View view)
        {
            var outer = lines;
            var outerIndent = indent;
            lines = new List<string>();
            indent = 0;
            inItem++;
            Walk(view);
            inItem--;
            var inner = lines;
            lines = outer;
            indent = outerIndent;
            return inner;
        }

        /// <summary>Prints "#index texts" for an item of a list; a tap on it taps what fills it, or the row.</summary>
        private void DrawItem(Element list, int index, Func<List<string>> draw, Action tap)
        {
            int from = targets.Count;
            var texts = draw().Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            var name = NameOf(list);
            Line("#" + index + " " + string.Join(" | ", texts));
            var keys = new List<string> { "#" + index, name + "#" + index };
            // A tap on the item is a tap on what fills it, if that alone is tappable.
            var inner = targets.Skip(from).ToList();
            // "<text> #index" taps that thing within this item (e.g. a swipe item of one row).
            foreach (var target in inner)
            {
                target.Keys.AddRange(target.Keys.Select(k => k + " #" + index).ToList());
            }
            if (inner.Count == 1)
            {
                inner[0].Keys.AddRange(keys);
            }
            AddTarget(tap, keys.Concat(texts.Select(t => t.Trim('[', ']'))).ToArray());
        }
    }

    internal sealed class Target
    {
        public Target(List<string> keys, Action tap)
        {
            Keys = keys;
            Tap = tap;
        }

        public List<string> Keys { get; }

        public Action Tap { get; }
    }

    internal sealed class Input
    {
        public Input(List<string> keys, Action<string> type)
        {
            Keys = keys;
            Type = type;
        }

        public List<string> Keys { get; }

        public Action<string> Type { get; }
    }
}
