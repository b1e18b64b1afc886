/*
 * Lists users and chat groups as one list of ShareItem, users first, for choosing whom to tag.
 * Selection lives on each item's IsSelected flag, and Selected is recomputed from List on every
 * read. The send command passes that selection to the callback given by the caller and then pops
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Services;
using performance.ViewModels.Chat;

namespace performance.ViewModels.Wall
{
    /// <summary>
    /// People (GetAllList) and chat groups (ChatGroups) to tag; a tap selects or unselects, send
    /// hands the selection back.
    /// </summary>
    public class TagsViewModel : BaseViewModel
    {
        readonly Action<List<ShareItem>> _callbackTags;
        ObservableCollection<ShareItem> _list = new ObservableCollection<ShareItem>();
        ShareItem _selectedItem;
        string _shareWith;
        bool _isLoading;
        CommandExtended _tagsCommand;

        public TagsViewModel(Action<List<ShareItem>> callbackTags)
        {
            _callbackTags = callbackTags;
            LoadData();
        }

        public ObservableCollection<ShareItem> List { get => _list; set => SetProperty(ref _list, value); }
        public string ShareWith { get => _shareWith; set => SetProperty(ref _shareWith, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public ShareItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                // SetProperty returns false when the same item is set again. Null also stops here,
                // which lets the reset below pass through without toggling anything.
                if (!SetProperty(ref _selectedItem, value) || value == null)
                    return;

                value.IsSelected = !value.IsSelected;
                ShareWith = string.Join(", ", Selected.Select(i => i.Name));
                // Clearing the selection lets the same row be tapped again to unselect it; this
                // re-enters the setter with null, which returns at once.
                SelectedItem = null;
            }
        }

        public List<ShareItem> Selected => List.Where(i => i.IsSelected).ToList();

        public CommandExtended OnTagsCommand => _tagsCommand ?? (_tagsCommand = new CommandExtended(ExecuteTagsCommand));

        public async Task LoadData()
        {
            IsLoading = true;
            var (_, users, _) = await SessionManager.Instance.GetAllList();
            var (_, groups, _) = await SessionManager.Instance.ChatGroups();
            // A missing part of either response becomes an empty list, so one failed call still
            // shows the other. A group Id is stored as text so both kinds share the string Id.
            var items = (users?.Data?.Usuarios ?? new List<Models.UserResponseItem>())
                .Select(u => new ShareItem { Id = u.Correo, Name = u.Nombre, Image = u.Imagen })
                .Concat((groups?.Data?.GroupsChat ?? new List<Models.GroupChat>())
                .Select(g => new ShareItem { Id = g.Id.ToString(), Name = g.Nombre, IsGroup = true }));
            List = new ObservableCollection<ShareItem>(items);
            IsLoading = false;
        }

        async Task ExecuteTagsCommand()
        {
            // Called before the pop, with a new list built from the items' flags.
            _callbackTags?.Invoke(Selected);
            await NavigationPageHelper.Instance.PopAsync();
        }
    }
}
