namespace performance.Services
{
    /// <summary>
    /// The names of the fields a push notification carries.
    /// </summary>
    public class PushNotificationsBase
    {
        public const string TitleKey = "title";
        public const string BodyKey = "body";
        public const string SoundKey = "sound";
        public const string MessageIdKey = "messageid";
        public const string MemberIdKey = "memberid";
        public const string CategoryKey = "category";
        public const string ChannelId = "channelid";
    }
}
