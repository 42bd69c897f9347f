// MvvmLight 的替身：GalaSoft.MvvmLight.Messaging.Messenger，按消息类型和 token 投递，交给 CommunityToolkit.Mvvm 的 WeakReferenceMessenger。
using CommunityToolkit.Mvvm.Messaging;
using System;

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        public static Messenger Default { get; } = new Messenger();

        private readonly WeakReferenceMessenger messenger = new WeakReferenceMessenger();

        /// <summary>
        /// Unlike MvvmLight, messages must be reference types and repeating a registration throws.
        /// </summary>
        public void Register<TMessage>(object recipient, string token, Action<TMessage> action) where TMessage : class
        {
            messenger.Register<object, TMessage, string>(recipient, token, (r, message) => action(message));
        }

        public void Send<TMessage>(TMessage message, string token) where TMessage : class
        {
            messenger.Send(message, token);
        }
    }
}
