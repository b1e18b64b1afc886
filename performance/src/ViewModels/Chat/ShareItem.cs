using performance.Models;

namespace performance.ViewModels.Chat
{
    /// <summary>
    /// A person or a chat group to tag or share with. Id is the person's e-mail or the group's id.
    /// </summary>
    public class ShareItem : BaseItemList
    {
        bool _isSelected;

        public string Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool IsGroup { get; set; }
        public bool HasImage => performance.Helpers.Helper.IsUrlValid(Image);
        public string Letter => string.IsNullOrEmpty(Name) ? "" : Name.Substring(0, 1).ToUpper();
        public bool IsSelected { get => _isSelected; set { _isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
    }
}
