// Stand-in for Firebase Cloud Messaging's Firebase.Messaging (not the real service): the token and message
// events a client subscribes to, raised when a host or a test calls RaiseTokenReceived/RaiseMessageReceived,
// as the service would; topic subscriptions are kept in SubscribedTopics.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; }

        public FirebaseMessage(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }

        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }
    }

    public static class FirebaseMessaging
    {
        private static readonly HashSet<string> subscribedTopics = new HashSet<string>();

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// The topics subscribed to and not unsubscribed since (a copy).
        /// </summary>
        public static ISet<string> SubscribedTopics
        {
            get
            {
                lock (subscribedTopics)
                {
                    return new HashSet<string>(subscribedTopics);
                }
            }
        }

        public static Task SubscribeAsync(string topic)
        {
            lock (subscribedTopics)
            {
                subscribedTopics.Add(topic);
            }
            return Task.CompletedTask;
        }

        public static Task UnsubscribeAsync(string topic)
        {
            lock (subscribedTopics)
            {
                subscribedTopics.Remove(topic);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The service handing this device its registration token.
        /// </summary>
        public static void RaiseTokenReceived(string token)
        {
            TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token));
        }

        /// <summary>
        /// The service delivering a message carrying this data.
        /// </summary>
        public static void RaiseMessageReceived(IDictionary<string, string> data)
        {
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage(data)));
        }

        /// <summary>
        /// For tests: no handlers and no topics.
        /// </summary>
        public static void Reset()
        {
            TokenReceived = null;
            MessageReceived = null;
            lock (subscribedTopics)
            {
                subscribedTopics.Clear();
            }
        }
    }
}
