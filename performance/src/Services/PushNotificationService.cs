/*
 * Keeps this device's Firebase push topic subscriptions in line with the stored settings, and
 * sends chat pushes through the FCM HTTP endpoint. A token refresh runs SaveToken first. SaveToken
 * stores the token, subscribes the shared and per-platform topics and, for a logged-in user, the
 * user's own topics, then registers the device through SessionManager. Topic subscriptions built
 * by JoinChannel carry a "topic_" prefix. Each send method builds one JSON payload with
 * "notification" and "data" sections, posts it with a fresh HttpClient, and logs the outcome
 * instead of returning it.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;

using Xamarin.Forms;
using performance.Configure;
using performance.Helpers;
using performance.Models;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;

namespace performance.Services
{
	public class PushNotificationService : PushNotificationsBase
	{
		/// <summary>
		/// Event handler, so it is async void and its exceptions can't be awaited by the caller. A
		/// null event or token passes null to SaveToken, which then does nothing. The server config
		/// call runs before the login check is read, so it happens even for a logged-out user.
		/// </summary>
		public static async void OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
		{
			await SaveToken(e?.Token);

			if (await App.CurrentApp.GetNotifConfigFromServer() && AppMobileSettings.IsLogIn)
			{
				App.CurrentApp.ReceiveMessageslNotifications();
				App.CurrentApp.ReceiveChannelsNotifications();
			}
		}

		/// <summary>
		/// A null or whitespace token skips everything, including topic subscriptions and device
		/// registration.
		/// </summary>
		public static async Task SaveToken(string token)
		{
			if (!string.IsNullOrWhiteSpace(token))
			{
				AppMobileSettings.DeviceToken = token;

				CrossFirebasePushNotification.Current.Subscribe("performace_general");
					
				if(Device.RuntimePlatform == "Android")
                {
					CrossFirebasePushNotification.Current.Subscribe("performance_android");
				}
				else if (Device.RuntimePlatform == "iOS")
				{
					CrossFirebasePushNotification.Current.Subscribe("performance_ios");
				}

				// For a logged-in user, the email, area and user topics are joined only when an
				// email is present. AddDevice still runs with a blank email.
				if (AppMobileSettings.IsLogIn)
				{
					if (!string.IsNullOrWhiteSpace(AppMobileSettings.UserEmail))
					{
						JoinChannel(AppMobileSettings.UserEmail.Replace('@', '_'));

						if(!string.IsNullOrWhiteSpace(AppMobileSettings.UserArea))
						{
							JoinChannel(AppMobileSettings.UserArea);
						}

						if (!string.IsNullOrWhiteSpace(AppMobileSettings.UserID))
						{
							JoinChannel("user_" + AppMobileSettings.UserID);
						}
					}

					await SessionManager.Instance.AddDevice(AppMobileSettings.UserEmail, token);
				}
			}
		}

		/// <summary>
		/// Declared async void but awaits nothing. All topics are dropped only when a UserID is
		/// stored; with no UserID the call is a no-op.
		/// </summary>
		public static async void RemoveAllReceiveNotifications()
		{
			if (!string.IsNullOrWhiteSpace(AppMobileSettings.UserID))
			{
				CrossFirebasePushNotification.Current.UnsubscribeAll();
			}
		}
		
		/// <summary>
		/// The "topic_" prefix here must match LeaveChannel and any topic a sender targets.
		/// Otherwise subscribe, unsubscribe and send would name different topics.
		/// </summary>
		public static void JoinChannel(string channelid)
		{
			CrossFirebasePushNotification.Current.Subscribe("topic_" + channelid);
		}

		/// <summary>
		/// A null or empty list is ignored.
		/// </summary>
		public static void JoinChannels(List<string> channels)
		{
			if(channels != null)
            {
				if(channels.Count > 0)
				{
					// ConvertAll builds a new list, so the caller's list keeps its unprefixed
					// names. For example, ["sales"] becomes ["topic_sales"], and all names are
					// subscribed in one call.
					channels = channels.ConvertAll(c => "topic_" + c);

					CrossFirebasePushNotification.Current.Subscribe(channels.ToArray());
				}
			}
		}

		public static void LeaveChannel(string channelid)
		{
			CrossFirebasePushNotification.Current.Unsubscribe("topic_" + channelid);
		}

		/// <summary>
		/// Only numeric IDs are removed. "42" removes notification 42, while "abc" fails TryParse
		/// and is silently ignored.
		/// </summary>
		public static void DeleteNotificationFromNotificationCenter(string notificationID)
		{
			int val = 0;

			if(int.TryParse(notificationID, out val))
            {
				CrossFirebasePushNotification.Current.RemoveNotification("DorvafenPerformanceApp", val);
			}
		}

		/// <summary>
		/// Sends a one-to-one chat push addressed by device token through the "to" field. The
		/// category is the integer value of PushNotificationCategory.Chat written as a string, so
		/// the receiver must parse it back. Any exception, including a network failure, is caught
		/// and logged. The returned Task always completes normally, so callers can't tell whether
		/// the send worked.
		/// </summary>
		public static async Task SendChatNotificationToDeviceAsync(string title, string message, string messageid, string memberid, string deviceid)
		{
			try
			{
				// Get the server key from FCM console
				var serverKey = "YOUR_FCM_SERVER_KEY";

				// Create the web request
				var httpWebRequest = ServerSettings.FcmUrl;

				// Create message body
				JObject body = new JObject
				{
					{ "to", deviceid },
					{
						"notification",
						new JObject
						{
							{ TitleKey, title },
							{ BodyKey, message },
							{ SoundKey, "default" }
						}
					},
					{
						"data",
						new JObject
						{
							{ MessageIdKey, messageid },
							{ MemberIdKey, memberid },
							{ CategoryKey, string.Format("{0}", (int)PushNotificationCategory.Chat) }
						}
					}
				};

				// A new handler and client are created and disposed on every send. Nothing is
				// shared between calls.
				using (var handler = new HttpClientHandler())
				{
					using (var client = new HttpClient(handler))
					{
						// Set headers
						using (var request = new HttpRequestMessage(HttpMethod.Post, httpWebRequest))
						{
							request.Headers.Add("Accept", "application/json");

							// The value is added as-is, with no format check, because "key=..." is
							// not in the usual scheme-plus-token form that Add would try to parse.
							request.Headers.TryAddWithoutValidation("Authorization", "key=" + serverKey);

							// Serialize message
							request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

							// A non-success status doesn't throw here. It is only written to the
							// console, together with the response's summary text.
							using (var response = await client.SendAsync(request))
							{
								if (response.IsSuccessStatusCode)
								{
									Console.WriteLine("Message sent: check client device notification tray");
								}
								else
								{
									Console.WriteLine(@"Message sent response: StatusCode = " + response.StatusCode + " message = " + response.ToString());
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(@"Unable to send GCM message");
				Console.Error.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Same payload as the device variant, but "to" is "/topics/" plus the given channel. No
		/// "topic_" prefix is added, so to reach devices subscribed through JoinChannel the caller
		/// must pass the prefixed name.
		/// </summary>
		public static async Task SendChatNotificationToChannelAsync(string title, string message, string messageid, string memberid, string channel)
		{
			try
			{
				// Get the server key from FCM console
				var serverKey = "YOUR_FCM_SERVER_KEY";

				// Create the web request
				var httpWebRequest = ServerSettings.FcmUrl;

				// Create message body
				JObject body = new JObject
				{
					{ "to", "/topics/" + channel },
					{
						"notification",
						new JObject
						{
							{ TitleKey, title },
							{ BodyKey, message },
							{ SoundKey, "default" }
						}
					},
					{
						"data",
						new JObject
						{
							{ MessageIdKey, messageid },
							{ MemberIdKey, memberid },
							{ CategoryKey, string.Format("{0}", (int)PushNotificationCategory.Chat) }
						}
					}
				};

				using (var handler = new HttpClientHandler())
				{
					using (var client = new HttpClient(handler))
					{
						// Set headers
						using (var request = new HttpRequestMessage(HttpMethod.Post, httpWebRequest))
						{
							request.Headers.Add("Accept", "application/json");

							request.Headers.TryAddWithoutValidation("Authorization", "key=" + serverKey);

							// Serialize message
							request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

							using (var response = await client.SendAsync(request))
							{
								if (response.IsSuccessStatusCode)
								{
									Console.WriteLine("Message sent: check client device notification tray");
								}
								else
								{
									Console.WriteLine(@"Message sent response: StatusCode = " + response.StatusCode + " message = " + response.ToString());
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(@"Unable to send GCM message");
				Console.Error.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Targets several topics at once through an FCM "condition" expression instead of "to".
		/// Names are used exactly as given, with no "topic_" prefix added.
		/// </summary>
		public static async Task SendNotificationToMultipleChannelAsync(string title, string message, string messageid, string memberid, List<string> channels)
		{
			try
			{
				// Get the server key from FCM console
				var serverKey = "YOUR_FCM_SERVER_KEY";

				// Create the web request
				var httpWebRequest = ServerSettings.FcmUrl;

				// The separator is added only once the condition is non-empty. For ["a", "b"] this
				// gives "'a' in topics || 'b' in topics". An empty list leaves the condition
				// empty, and a null list throws inside the try and is only logged.
				var condition = string.Empty;

				foreach(var channel in channels)
                {
					if(!string.IsNullOrWhiteSpace(condition))
					{
						condition += " || ";
					}

					// Channel names are inserted between single quotes unescaped, so a name
					// containing a quote changes the expression.
					condition += "'" + channel + "' in topics";
				}

				// Create message body
				JObject body = new JObject
				{
					{
						"condition", condition
					},
					{
						"notification",
						new JObject
						{
							{ TitleKey, title },
							{ BodyKey, message },
							{ SoundKey, "default" }
						}
					},
					{
						"data",
						new JObject
						{
							{ MessageIdKey, messageid },
							{ MemberIdKey, memberid },
							{ CategoryKey, string.Format("{0}", (int)PushNotificationCategory.Chat) }
						}
					}
				};

				using (var handler = new HttpClientHandler())
				{
					using (var client = new HttpClient(handler))
					{
						// Set headers
						using (var request = new HttpRequestMessage(HttpMethod.Post, httpWebRequest))
						{
							request.Headers.Add("Accept", "application/json");

							request.Headers.TryAddWithoutValidation("Authorization", "key=" + serverKey);

							// Serialize message
							request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

							using (var response = await client.SendAsync(request))
							{
								if (response.IsSuccessStatusCode)
								{
									Console.WriteLine("Message sent: check client device notification tray");
								}
								else
								{
									Console.WriteLine(@"Message sent response: StatusCode = " + response.StatusCode + " message = " + response.ToString());
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(@"Unable to send GCM message");
				Console.Error.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Group-chat push to one device. Unlike the Chat variants, its data section also carries
		/// the channel id, and its category is ChatGroup.
		/// </summary>
		public static async Task SendChannelNotificationToDeviceAsync(string title, string message, string messageid, string memberid, string channelid, string deviceid)
		{
			try
			{
				// Get the server key from FCM console
				var serverKey = "YOUR_FCM_SERVER_KEY";

				// Create the web request
				var httpWebRequest = ServerSettings.FcmUrl;

				// Create message body
				JObject body = new JObject
				{
					{ "to", deviceid },
					{
						"notification",
						new JObject
						{
							{ TitleKey, title },
							{ BodyKey, message },
							{ SoundKey, "default" }
						}
					},
					{
						"data",
						new JObject
						{
							{ MessageIdKey, messageid },
							{ MemberIdKey, memberid },
							{ ChannelId, channelid },
							{ CategoryKey, string.Format("{0}", (int)PushNotificationCategory.ChatGroup) }
						}
					}
				};

				using (var handler = new HttpClientHandler())
				{
					using (var client = new HttpClient(handler))
					{
						// Set headers
						using (var request = new HttpRequestMessage(HttpMethod.Post, httpWebRequest))
						{
							request.Headers.Add("Accept", "application/json");

							request.Headers.TryAddWithoutValidation("Authorization", "key=" + serverKey);

							// Serialize message
							request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

							using (var response = await client.SendAsync(request))
							{
								if (response.IsSuccessStatusCode)
								{
									Console.WriteLine("Message sent: check client device notification tray");
								}
								else
								{
									Console.WriteLine(@"Message sent response: StatusCode = " + response.StatusCode + " message = " + response.ToString());
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(@"Unable to send GCM message");
				Console.Error.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Group-chat push to a topic. The topic used for addressing is separate from the channelid
		/// placed in the data, so the two can differ. As with the other topic sends, the caller
		/// supplies the full topic name.
		/// </summary>
		public static async Task SendChannelNotificationToChannelAsync(string title, string message, string messageid, string memberid, string channelid, string topic)
		{
			try
			{
				// Get the server key from FCM console
				var serverKey = "YOUR_FCM_SERVER_KEY";

				// Create the web request
				var httpWebRequest = ServerSettings.FcmUrl;

				// Create message body
				JObject body = new JObject
				{
					{ "to", "/topics/" + topic },
					{
						"notification",
						new JObject
						{
							{ TitleKey, title },
							{ BodyKey, message },
							{ SoundKey, "default" }
						}
					},
					{
						"data",
						new JObject
						{
							{ MessageIdKey, messageid },
							{ MemberIdKey, memberid },
							{ ChannelId, channelid },
							{ CategoryKey, string.Format("{0}", (int)PushNotificationCategory.ChatGroup) }
						}
					}
				};

				using (var handler = new HttpClientHandler())
				{
					using (var client = new HttpClient(handler))
					{
						// Set headers
						using (var request = new HttpRequestMessage(HttpMethod.Post, httpWebRequest))
						{
							request.Headers.Add("Accept", "application/json");

							request.Headers.TryAddWithoutValidation("Authorization", "key=" + serverKey);

							// Serialize message
							request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

							// Success and failure are both reported only through the console, as
							// in every send method here.
							using (var response = await client.SendAsync(request))
							{
								if (response.IsSuccessStatusCode)
								{
									Console.WriteLine("Message sent: check client device notification tray");
								}
								else
								{
									Console.WriteLine(@"Message sent response: StatusCode = " + response.StatusCode + " message = " + response.ToString());
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(@"Unable to send GCM message");
				Console.Error.WriteLine(e.StackTrace);
			}
		}
	}
}
