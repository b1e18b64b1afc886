/*
 * Converts chat models into Java-typed maps and rebuilds models from Firebase Database snapshots.
 * The writers turn ChannelConversation, ChatUser, UserConversation, ChatConversation, ChatMessage
 * and ChannelMessage into either a .NET Dictionary of Java objects or a java.util.HashMap. They
 * skip blank string fields, so those keys are left out rather than stored empty. Small overloads
 * build one- or two-entry maps for single values. The readers take a DataSnapshot and rebuild a
 * model through that model's FromData factory, so the child keys they read must be spelled exactly
 * as the writers store them. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Firebase.Database;
using Java.Util;
using performance.Helpers;
using performance.Models;
using JavaObject = Java.Lang.Object;
using JavaString = Java.Lang.String;
using JavaBoolean = Java.Lang.Boolean;
using JavaInteger = Java.Lang.Integer;

namespace performance.Droid.Helper
{
    public class HelperMap
    {

        /// <summary>
        /// A null conversation gives null. Otherwise id, name, description and status id are each
        /// added only when non-blank, so a conversation with only a Name yields the one-entry map
        /// {"nombre"}. "nombre" is the key MapToUserConversationModel reads as the name when
        /// isChannel is true.
        /// </summary>
        public static Dictionary<string, JavaObject> FromChannelConvToDictionary(ChannelConversation m)
        {
            if (m != null)
            {
                Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();

                // string.IsNullOrWhiteSpace treats null, "" and "   " alike, so none of them
                // produce an entry.
                if (!string.IsNullOrWhiteSpace(m?.Id))
                {
                    hm.Add("id", new JavaString(m?.Id));
                }
                if (!string.IsNullOrWhiteSpace(m?.Name))
                {
                    hm.Add("nombre", new JavaString(m?.Name));
                }
                if (!string.IsNullOrWhiteSpace(m?.Description))
                {
                    hm.Add("descripcion", new JavaString(m?.Description));
                }
                if (!string.IsNullOrWhiteSpace(m?.StatusId))
                {
                    hm.Add("statusid", new JavaString(m?.StatusId));
                }

                // A conversation whose fields are all blank returns an empty dictionary, not null.
                return hm;
            }
            return null;
        }

        /// <summary>
        /// Builds the summary form of a channel conversation. It has no id or description, but it
        /// carries the last message, message type, status, sender id, name and image, and the
        /// timestamp, each skipped when blank. A null conversation gives null.
        /// </summary>
        public static Dictionary<string, JavaObject> FromChannelConvToSummaryDictionary(ChannelConversation m)
        {
            if (m != null)
            {
                Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();

                if (!string.IsNullOrWhiteSpace(m?.Name))
                {
                    hm.Add("nombre", new JavaString(m?.Name));
                }
                if (!string.IsNullOrWhiteSpace(m?.LastMessage))
                {
                    hm.Add("lastmessage", new JavaString(m?.LastMessage));
                }
                if (!string.IsNullOrWhiteSpace(m?.MessageType))
                {
                    hm.Add("messagetype", new JavaString(m?.MessageType));
                }
                if (!string.IsNullOrWhiteSpace(m?.StatusId))
                {
                    hm.Add("statusid", new JavaString(m?.StatusId));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderId))
                {
                    hm.Add("senderid", new JavaString(m?.SenderId));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderName))
                {
                    hm.Add("sendername", new JavaString(m?.SenderName));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderImage))
                {
                    hm.Add("senderimage", new JavaString(m?.SenderImage));
                }

                if (!string.IsNullOrWhiteSpace(m?.Timestamp))
                {
                    hm.Add("timestamp", new JavaString(m?.Timestamp));
                }

                return hm;
            }
            return null;
        }

        /// <summary>
        /// Wraps one bool as a java.lang.Boolean under the given key, producing the same map as
        /// FromKeyBoolValueToDic. Dictionary.Add throws ArgumentNullException for a null key.
        /// </summary>
        public static Dictionary<string, JavaObject> FromKeyValueToDic(string key, bool value)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key, new JavaBoolean(value));
            return hm;
        }

        /// <summary>
        /// Writes a channel message into a java.util.HashMap with Java string keys and values,
        /// leaving out blank fields. MapToChannelMessageModel reads exactly these keys: message,
        /// messagetype, senderuserid, senderusername, senderuserimage, datetime and status. The
        /// "id" entry is not read back there, because that reader takes the id from the snapshot
        /// key.
        /// </summary>
        public static HashMap ChannelMessageModelToMap(ChannelMessage m)
        {
            if (m != null)
            {
                HashMap hm = new HashMap();

                if (!string.IsNullOrWhiteSpace(m?.Id))
                {
                    hm.Put(new JavaString("id"), new JavaString(m?.Id));
                }

                if (!string.IsNullOrWhiteSpace(m?.Message))
                {
                    hm.Put(new JavaString("message"), new JavaString(m?.Message));
                }

                if (!string.IsNullOrWhiteSpace(m?.DateTimeStr))
                {
                    hm.Put(new JavaString("datetime"), new JavaString(m?.DateTimeStr));
                }

                if (!string.IsNullOrWhiteSpace(m?.MessageType))
                {
                    hm.Put(new JavaString("messagetype"), new JavaString(m?.MessageType));
                }

                if (!string.IsNullOrWhiteSpace(m?.Status))
                {
                    hm.Put(new JavaString("status"), new JavaString(m?.Status));
                }

                if (!string.IsNullOrWhiteSpace(m?.SenderUserId))
                {
                    hm.Put(new JavaString("senderuserid"), new JavaString(m?.SenderUserId));
                }

                if (!string.IsNullOrWhiteSpace(m?.SenderUserName))
                {
                    hm.Put(new JavaString("senderusername"), new JavaString(m?.SenderUserName));
                }

                if (!string.IsNullOrWhiteSpace(m?.SenderUserImage))
                {
                    hm.Put(new JavaString("senderuserimage"), new JavaString(m?.SenderUserImage));
                }
                return hm;
            }
            return null;
        }

        public static Dictionary<string, JavaObject> FromKeyValueToDic(string key, string value)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key, new JavaString(value));
            return hm;
        }

        /// <summary>
        /// JavaInteger boxes the value as java.lang.Integer, so it is stored as a number rather
        /// than as text.
        /// </summary>
        public static Dictionary<string, JavaObject> FromKeyValueToDic(string key, int value)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key, new JavaInteger(value));
            return hm;
        }

        /// <summary>
        /// Dictionary.Add rejects duplicate keys, so passing the same name as key1 and key2 throws
        /// ArgumentException instead of keeping either value.
        /// </summary>
        public static Dictionary<string, JavaObject> FromKeyValueToDic(string key1, string value1, string key2, string value2)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key1, new JavaString(value1));
            hm.Add(key2, new JavaString(value2));
            return hm;
        }

        /// <summary>
        /// Mixed-type pair: the first value is stored as a Java Boolean and the second as a Java
        /// Integer. Equal keys throw, as in the other two-key Dictionary overloads.
        /// </summary>
        public static Dictionary<string, JavaObject> FromKeyValueToDic(string key1, bool value1, string key2, int value2)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key1, new JavaBoolean(value1));
            hm.Add(key2, new JavaInteger(value2));
            return hm;
        }

        public static Dictionary<string, JavaObject> FromKeyBoolValueToDic(string key, bool value)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key, new JavaBoolean(value));
            return hm;
        }

        public static Dictionary<string, JavaObject> FromKeyStringValueToDic(string key, string value)
        {
            Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
            hm.Add(key, new JavaString(value));
            return hm;
        }

        /// <summary>
        /// HashMap.Put replaces the value on an equal key, and Java strings compare by content. So
        /// FromMemberConvToDic("a", true, "a", false) returns the single entry "a" → false without
        /// throwing, unlike the Dictionary overloads.
        /// </summary>
        public static HashMap FromMemberConvToDic(string key1, bool value1, string key2, bool value2)
        {
            HashMap hm = new HashMap();
            hm.Put(new JavaString(key1), new JavaBoolean(value1));
            hm.Put(new JavaString(key2), new JavaBoolean(value2));
            return hm;
        }

        /// <summary>
        /// String-valued counterpart of the bool overload above, with the same replace-on-equal-key
        /// behaviour.
        /// </summary>
        public static HashMap FromMemberConvToDic(string key1, string value1, string key2, string value2)
        {
            HashMap hm = new HashMap();
            hm.Put(new JavaString(key1), new JavaString(value1));
            hm.Put(new JavaString(key2), new JavaString(value2));
            return hm;
        }

        /// <summary>
        /// Copies a chat user's id, name, lastname, nickname and image URL under lowercase keys,
        /// each only when non-blank. A null user gives null.
        /// </summary>
        public static Dictionary<string, JavaObject> FromUserToDic(ChatUser m)
        {
            if (m != null)
            {
                Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();
                
                if (!string.IsNullOrWhiteSpace(m?.Id))
                {
                    hm.Add("id", new JavaString(m?.Id));
                }
                if (!string.IsNullOrWhiteSpace(m?.Name))
                {
                    hm.Add("name", new JavaString(m?.Name));
                }
                if (!string.IsNullOrWhiteSpace(m?.Lastname))
                {
                    hm.Add("lastname", new JavaString(m?.Lastname));
                }
                if (!string.IsNullOrWhiteSpace(m?.Nickname))
                {
                    hm.Add("nickname", new JavaString(m?.Nickname));
                }
                if (!string.IsNullOrWhiteSpace(m?.ImageUrl))
                {
                    hm.Add("imageurl", new JavaString(m?.ImageUrl));
                }
                return hm;
            }
            return null;
        }

        /// <summary>
        /// Besides the optional string fields, "active" and "unreadmessages" are added
        /// unconditionally. A conversation whose strings are all blank therefore still yields
        /// exactly two entries. Nombre is stored under "conversationname", the key
        /// MapToUserConversationModel reads when isChannel is false.
        /// </summary>
        public static Dictionary<string, JavaObject> UserConversationModelToDictionary(UserConversation m)
        {
            if (m != null)
            {
                Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();

                if (!string.IsNullOrWhiteSpace(m?.LastMessage))
                {
                    hm.Add("lastmessage", new JavaString(m?.LastMessage));
                }
                if (!string.IsNullOrWhiteSpace(m?.Timestamp))
                {
                    hm.Add("timestamp", new JavaString(m?.Timestamp));
                }
                if (!string.IsNullOrWhiteSpace(m?.MessageType))
                {
                    hm.Add("messagetype", new JavaString(m?.MessageType));
                }
                if (!string.IsNullOrWhiteSpace(m?.Status))
                {
                    hm.Add("status", new JavaString(m?.Status));
                }

                if (!string.IsNullOrWhiteSpace(m?.UserId))
                {
                    hm.Add("userid", new JavaString(m?.UserId));
                }
                if (!string.IsNullOrWhiteSpace(m?.UserEmail))
                {
                    hm.Add("useremail", new JavaString(m?.UserEmail));
                }
                if (!string.IsNullOrWhiteSpace(m?.UserName))
                {
                    hm.Add("username", new JavaString(m?.UserName));
                }
                if (!string.IsNullOrWhiteSpace(m?.UserImage))
                {
                    hm.Add("userimage", new JavaString(m?.UserImage));
                }

                if (!string.IsNullOrWhiteSpace(m?.Nombre))
                {
                    hm.Add("conversationname", new JavaString(m?.Nombre));
                }

                hm.Add("active", new JavaBoolean(m?.Active ?? false));
                // The count is stored as a Java Integer. The reader turns its string form back
                // into an int with int.TryParse.
                hm.Add("unreadmessages", new JavaInteger(m?.UnreadMessages ?? 0));

                return hm;
            }
            return null;
        }

        /// <summary>
        /// Narrower variant of UserConversationModelToDictionary. It leaves out messagetype, status
        /// and useremail, but it still always adds active and unreadmessages.
        /// </summary>
        public static Dictionary<string, JavaObject> UserConversationModelToDictionary3(UserConversation m)
        {
            if (m != null)
            {
                Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();

                if (!string.IsNullOrWhiteSpace(m?.LastMessage))
                {
                    hm.Add("lastmessage", new JavaString(m?.LastMessage));
                }
                if (!string.IsNullOrWhiteSpace(m?.Timestamp))
                {
                    hm.Add("timestamp", new JavaString(m?.Timestamp));
                }

                if (!string.IsNullOrWhiteSpace(m?.UserId))
                {
                    hm.Add("userid", new JavaString(m?.UserId));
                }
                if (!string.IsNullOrWhiteSpace(m?.UserName))
                {
                    hm.Add("username", new JavaString(m?.UserName));
                }
                if (!string.IsNullOrWhiteSpace(m?.UserImage))
                {
                    hm.Add("userimage", new JavaString(m?.UserImage));
                }

                if (!string.IsNullOrWhiteSpace(m?.Nombre))
                {
                    hm.Add("conversationname", new JavaString(m?.Nombre));
                }

                hm.Add("active", new JavaBoolean(m?.Active ?? false));
                hm.Add("unreadmessages", new JavaInteger(m?.UnreadMessages ?? 0));

                return hm;
            }
            return null;
        }


        /// <summary>
        /// The keys mix spellings: "lastMessage", "senderId", "senderName" and "senderImage" are
        /// camelCase, while messagetype, status and timestamp are lowercase. Any code reading these
        /// nodes must match each spelling exactly.
        /// </summary>
        public static Dictionary<string, JavaObject> ChatConversationModelToDictionary(ChatConversation m)
        {
            if (m != null)
            {
                Dictionary<string, JavaObject> hm = new Dictionary<string, JavaObject>();

                if (!string.IsNullOrWhiteSpace(m?.Id))
                {
                    hm.Add("id", new JavaString(m?.Id));
                }
                if (!string.IsNullOrWhiteSpace(m?.LastMessage))
                {
                    hm.Add("lastMessage", new JavaString(m?.LastMessage));
                }
                if (!string.IsNullOrWhiteSpace(m?.MessageType))
                {
                    hm.Add("messagetype", new JavaString(m?.MessageType));
                }
                if (!string.IsNullOrWhiteSpace(m?.Status))
                {
                    hm.Add("status", new JavaString(m?.Status));
                }

                if (!string.IsNullOrWhiteSpace(m?.Timestamp))
                {
                    hm.Add("timestamp", new JavaString(m?.Timestamp));
                }

                if (!string.IsNullOrWhiteSpace(m?.SenderId))
                {
                    hm.Add("senderId", new JavaString(m?.SenderId));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderName))
                {
                    hm.Add("senderName", new JavaString(m?.SenderName));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderImage))
                {
                    hm.Add("senderImage", new JavaString(m?.SenderImage));
                }

                return hm;
            }
            return null;
        }

        /// <summary>
        /// HashMap counterpart of ChatConversationModelToDictionary with the same key spelling,
        /// except that it never writes messagetype or status.
        /// </summary>
        public static HashMap ChatConversationModelToMap(ChatConversation m)
        {
            if (m != null)
            {
                HashMap hm = new HashMap();

                if (!string.IsNullOrWhiteSpace(m?.Id))
                {
                    hm.Put(new JavaString("id"), new JavaString(m?.Id));
                }
                if (!string.IsNullOrWhiteSpace(m?.LastMessage))
                {
                    hm.Put(new JavaString("lastMessage"), new JavaString(m?.LastMessage));
                }
                if (!string.IsNullOrWhiteSpace(m?.Timestamp))
                {
                    hm.Put(new JavaString("timestamp"), new JavaString(m?.Timestamp));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderId))
                {
                    hm.Put(new JavaString("senderId"), new JavaString(m?.SenderId));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderName))
                {
                    hm.Put(new JavaString("senderName"), new JavaString(m?.SenderName));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderImage))
                {
                    hm.Put(new JavaString("senderImage"), new JavaString(m?.SenderImage));
                }

                return hm;
            }
            return null;
        }

        /// <summary>
        /// The message type goes under "type", not "messagetype" as in ChannelMessageModelToMap.
        /// Both chat-message readers read "type", so the two sides agree. The stored "id" is not
        /// read back; the readers use the snapshot key instead.
        /// </summary>
        public static HashMap ChatMessageModelToMap(ChatMessage m)
        {
            if (m != null)
            {
                HashMap hm = new HashMap();
                if (!string.IsNullOrWhiteSpace(m?.Id))
                {
                    hm.Put(new JavaString("id"), new JavaString(m?.Id));
                }
                if (!string.IsNullOrWhiteSpace(m?.Message))
                {
                    hm.Put(new JavaString("message"), new JavaString(m?.Message));
                }
                if (!string.IsNullOrWhiteSpace(m?.MessageType))
                {
                    hm.Put(new JavaString("type"), new JavaString(m?.MessageType));
                }
                if (!string.IsNullOrWhiteSpace(m?.Status))
                {
                    hm.Put(new JavaString("status"), new JavaString(m?.Status));
                }
                if (!string.IsNullOrWhiteSpace(m?.DateTimeStr))
                {
                    hm.Put(new JavaString("datetime"), new JavaString(m?.DateTimeStr));
                }
                if (!string.IsNullOrWhiteSpace(m?.SenderUser))
                {
                    hm.Put(new JavaString("senderuser"), new JavaString(m?.SenderUser));
                }

                return hm;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds a UserConversation from a snapshot, returning null when the snapshot is null or
        /// holds no value. The snapshot key becomes the conversation id passed to FromData.
        /// </summary>
        public static UserConversation MapToUserConversationModel(DataSnapshot dataSnapshot, bool isChannel = false)
        {
            if (dataSnapshot != null)
            {
                // A location with no data has a null value, so no model is built for an absent or
                // removed node.
                if (dataSnapshot.GetValue(true) == null)
                    return null;

                string keyId = dataSnapshot.Key;
                // isChannel picks the name key. Channels use "nombre", as
                // FromChannelConvToDictionary writes it, and user conversations use
                // "conversationname".
                string nombre = dataSnapshot.Child(isChannel ? "nombre" : "conversationname")?.GetValue(true)?.ToString();
                string lastmessage = dataSnapshot.Child("lastmessage")?.GetValue(true)?.ToString();
                string messagetype = dataSnapshot.Child("messagetype")?.GetValue(true)?.ToString();
                string userid = dataSnapshot.Child("userid")?.GetValue(true)?.ToString();
                string username = dataSnapshot.Child("username")?.GetValue(true)?.ToString();
                string userimage = dataSnapshot.Child("userimage")?.GetValue(true)?.ToString();
                string timestamp = dataSnapshot.Child("timestamp")?.GetValue(true)?.ToString();
                string status = dataSnapshot.Child("status")?.GetValue(true)?.ToString();
                string strActive = dataSnapshot.Child("active")?.GetValue(true)?.ToString();
                // Only the exact strings "true" or "1" count as active. A stored Java Boolean true
                // prints as "true", while "True", "yes" or a missing child give false.
                bool active = (strActive == "true" || strActive == "1");
                string strUnreadMessages = dataSnapshot.Child("unreadmessages")?.GetValue(true)?.ToString();
                // For channels the top-level active and unreadmessages values are discarded and
                // reset to false and "0". The real values are then looked up under members, at the
                // entry keyed by AppMobileSettings.UserID. If any step of that lookup finds
                // nothing, the channel stays inactive with zero unread messages.
                if (isChannel)
                {
                    active = false;
                    strUnreadMessages = "0";
                    // Any exception raised during the members lookup is swallowed, so the channel
                    // defaults set just above remain in effect.
                    try
                    {

                        var members = dataSnapshot.Child("members")?.GetValue(true);

                        if (members != null)
                        {
                            // The "as" casts yield null when members, or the user's entry, is not
                            // a map. Each null check then leaves the defaults in place instead of
                            // throwing.
                            var membersMap = members as JavaDictionary;
                            if (membersMap != null)
                            {
                                var member = membersMap[AppMobileSettings.UserID];
                                if (member != null)
                                {
                                    var memberMap = member as JavaDictionary;
                                    if (memberMap != null)
                                    {
                                        strActive = memberMap["active"]?.ToString();
                                        active = (strActive == "true" || strActive == "1");                                        
                                        // The count is kept as a string here, so the same TryParse
                                        // below handles both the channel and the non-channel
                                        // paths.
                                        strUnreadMessages = memberMap["unreadmessages"]?.ToString();
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {

                    }
                }
                int unreadMessages;
                // TryParse leaves 0 when the string is null, not an integer, or outside the int
                // range. For example "3" gives 3, while "3.5" or null gives 0.
                int.TryParse(strUnreadMessages, out unreadMessages);


                return UserConversation.FromData(nombre, keyId, lastmessage, messagetype, userid, username, userimage, timestamp,
                    status, active, unreadMessages);
            }
            return null;
        }

        /// <summary>
        /// Reads each field with its own Child lookup, and a missing child leaves that field null.
        /// The keys match ChatMessageModelToMap, and the id comes from the snapshot key.
        /// </summary>
        public static ChatMessage MapToChatMessageModel(DataSnapshot dataSnapshot)
        {
            if (dataSnapshot != null)
            {
                if (dataSnapshot.GetValue(true) == null)
                    return null;

                string id = dataSnapshot.Key;
                string message = dataSnapshot.Child("message")?.GetValue(true)?.ToString();
                string type = dataSnapshot.Child("type")?.GetValue(true)?.ToString();
                string senderuser = dataSnapshot.Child("senderuser")?.GetValue(true)?.ToString();
                string datetime = dataSnapshot.Child("datetime")?.GetValue(true)?.ToString();
                string status = dataSnapshot.Child("status")?.GetValue(true)?.ToString();

                return ChatMessage.FromData(id, message, type, senderuser, datetime, status);
            }
            return null;
        }

        /// <summary>
        /// Gives the same result as MapToChatMessageModel but reads the node's value once as a
        /// JavaDictionary. If the node holds a primitive rather than a map, the cast yields null
        /// and the method returns null instead of a message with blank fields.
        /// </summary>
        public static ChatMessage MapValueToChatMessageModel(DataSnapshot dataSnapshot)
        {
            if (dataSnapshot != null)
            {
                if (dataSnapshot.GetValue(true) == null)
                    return null;

                var dic = dataSnapshot?.Value as JavaDictionary;
                if (dic != null)
                {
                    string id = dataSnapshot.Key;
                    string message = dic["message"]?.ToString();
                    string type = dic["type"]?.ToString();
                    string senderuser = dic["senderuser"]?.ToString();
                    string datetime = dic["datetime"]?.ToString();
                    string status = dic["status"]?.ToString();

                    return ChatMessage.FromData(id, message, type, senderuser, datetime, status);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a channel message using the keys ChannelMessageModelToMap writes. The type is read
        /// from "messagetype", whereas chat messages use "type".
        /// </summary>
        public static ChannelMessage MapToChannelMessageModel(DataSnapshot dataSnapshot)
        {
            if (dataSnapshot != null)
            {
                if (dataSnapshot.GetValue(true) == null)
                    return null;

                string id = dataSnapshot.Key;
                string message = dataSnapshot.Child("message")?.GetValue(true)?.ToString();
                string type = dataSnapshot.Child("messagetype")?.GetValue(true)?.ToString();
                string senderUserId = dataSnapshot.Child("senderuserid")?.GetValue(true)?.ToString();
                string senderUsername = dataSnapshot.Child("senderusername")?.GetValue(true)?.ToString();
                string senderUserImage = dataSnapshot.Child("senderuserimage")?.GetValue(true)?.ToString();
                string datetime = dataSnapshot.Child("datetime")?.GetValue(true)?.ToString();
                string status = dataSnapshot.Child("status")?.GetValue(true)?.ToString();
                return ChannelMessage.FromData(id, message, type, senderUserId, senderUsername, senderUserImage, datetime, status);
            }
            return null;
        }


    }
}
