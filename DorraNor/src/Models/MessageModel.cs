/*
 * A bindable chat message that carries its text, sender and recipient names, the board it belongs
 * to, a timestamp, a type and a direction flag. Each stored property notifies bindings through
 * SetProperty when its value changes. Attachment state is not stored separately: it is derived
 * from the attachment URL, so the URL setter also raises the notification for the derived flag.
 */
using Prism.Mvvm;
using System;
using Xamarin_Support.Helpers.General;

namespace DorraNor.Models
{
    public class MessageModel : BindableBase
    {
        private int messageId;
        public int MessageId
        {
            get { return messageId; }
            set { SetProperty(ref messageId, value); }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        private string recipientName;
        public string RecipientName
        {
            get { return recipientName; }
            set { SetProperty(ref recipientName, value); }
        }

        private int compactBoardId;
        public int CompactBoardId
        {
            get { return compactBoardId; }
            set { SetProperty(ref compactBoardId, value); }
        }

        private int boardNumber;
        public int BoardNumber
        {
            get { return boardNumber; }
            set { SetProperty(ref boardNumber, value); }
        }

        private DateTime messageDateTimeUtc;
        /// <summary>
        /// The setter stores the value as given and does not convert it or check its DateTimeKind.
        /// </summary>
        public DateTime MessageDateTimeUtc
        {
            get => messageDateTimeUtc;
            set => SetProperty(ref messageDateTimeUtc, value);
        }

        private MessageType messageType;
        public MessageType MessageType
        {
            get { return messageType; }
            set { SetProperty(ref messageType, value); }
        }

        private bool isIncoming;
        public bool IsIncoming
        {
            get { return isIncoming; }
            set { SetProperty(ref isIncoming, value); }
        }


        /// <summary>
        /// Any non-empty URL counts as an attachment, including one made only of whitespace. A null
        /// or empty URL means no attachment.
        /// </summary>
        public bool HasAttachement
        {
            get => !string.IsNullOrEmpty(attachementUrl);
        }

        private string attachementUrl;
        public string AttachementUrl
        {
            get { return attachementUrl; }
            set 
            { 
                SetProperty(ref attachementUrl, value); 
                // HasAttachement has no setter of its own, so its change is raised here. This runs
                // even when SetProperty found the URL unchanged.
                OnPropertyChanged(nameof(HasAttachement));
            }
        }


    }
}
