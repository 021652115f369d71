/*
 * Copies a tapped list entry into the view model's Comment text, then moves keyboard focus to the
 * comment box so the user can edit it.
 */
using ZensaBex.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System;
namespace ZensaBex.Views
{
    public partial class CommentsPage : ContentPage
    {
        
        public CommentsPage()
        {
            
            InitializeComponent();
        }

        void CommentTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // An item that is not a string gives null here, which clears Comment.
            var template = e.Item as string;
            (BindingContext as CommentsPageViewModel).Comment = template;
            if (!commentBox.IsFocused)
            {
                commentBox.Focus();
            }
            
        }
    }
    
}
