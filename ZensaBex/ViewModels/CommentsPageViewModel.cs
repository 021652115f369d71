/*
 * Backs the order comment screen, where the user edits a free-text note for the current order,
 * picks from or manages saved template comments, and then saves or clears the note. The note is
 * read from and written back to the order view model of the shell's main view model. Saving or
 * clearing then triggers a recalculation and pops the page. Templates live in two parallel lists,
 * the bound CommentsList and the user's stored Comments, and each add or delete updates both and
 * persists the user.
 */
using ZensaBex.Helpers;
using ZensaBex.Views;
using System;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class CommentsPageViewModel : BaseViewModel
    {
        private string _comment;

        public ObservableRangeCollection<string> CommentsList { get; set; }

        public string Comment
        {
            get { return _comment; }
            set { SetProperty(ref _comment, value); }
        }

        public ICommand SaveCommentsCommand { get; }
        public ICommand AddTemplateCommand { get; }
        public ICommand DeleteTemplateCommand { get; }
        public ICommand ClearCommentCommand { get; }
        public ICommand AddTemplatePageCommand { get; }

        /// <summary>
        /// Requires Shell.Current to be an AppShell whose MainVM is already set; otherwise the cast
        /// or the member access throws.
        /// </summary>
        public CommentsPageViewModel()
        {
            var mainVM = ((AppShell)Shell.Current).MainVM;
            var orderVM = mainVM.OrderVM;

            Comment = orderVM.Notes;
            CommentsList = new ObservableRangeCollection<string>();
            // CommentsList is a separate collection filled from the stored comments, so the add
            // and delete commands below must keep both in step.
            if (App.User.Comments.Count > 0)
                CommentsList.AddRange(App.User.Comments, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            SaveCommentsCommand = new Command<bool>(async (bool isActive) =>
            {
                if (isActive)
                {
                    orderVM.Notes = Comment;
                    mainVM.RecalculateWithParamsCommand.Execute(false);
                    await Shell.Current.Navigation.PopAsync();
                }
            });

            AddTemplatePageCommand = new Command(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ChangeInfoPage("template", this));
            });

            AddTemplateCommand = new Command<string>((string template) =>
            {
                if (!string.IsNullOrEmpty(template))
                {
                    CommentsList.Add(template);
                    App.User.Comments.Add(template);
                    Helper.SaveUser(App.User);
                }
            });

            // Remove drops only the first matching entry in each list, so a template stored twice
            // loses one copy per deletion.
            DeleteTemplateCommand = new Command<string>((string comment) =>
            {
                if (!string.IsNullOrEmpty(comment))
                {
                    CommentsList.Remove(comment);
                    App.User.Comments.Remove(comment);
                    Helper.SaveUser(App.User);
                }
            });

            ClearCommentCommand = new Command(async () =>
            {
                orderVM.Notes = null;
                mainVM.RecalculateWithParamsCommand.Execute(false);
                await Shell.Current.Navigation.PopAsync();
            });
        }
    }
}
