using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using performance.Models;
using performance.Services;
using performance.ViewModels;
using performance.ViewModels.Chat;

namespace performance.Views.Chat
{
    public partial class Chat11Page : ContentPage
    {
    }
}
