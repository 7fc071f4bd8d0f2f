using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 消息管理: keeps the message-center messages on the device (NativeStorage "messageList"), counts
/// the unread ones and marks them read. Each message has a read flag per platform (osType 0 =
/// Android, androidIsRead; otherwise iOS, iosIsRead); 1 means read.
/// </summary>
public class MessageController
{
    private const string STORAGE_KEY = "messageList";

    private static MessageController instance;

    private List<Message> messages;

    public static MessageController Instance()
    {
        if (instance == null)
        {
            instance = new MessageController();
        }
        return instance;
    }

    private MessageController()
    {
        if (NativeStorage.HasKey(STORAGE_KEY))
        {
            messages = NativeStorage.GetObject<List<Message>>(STORAGE_KEY);
        }
        if (messages == null)
        {
            messages = new List<Message>();
        }
    }

    /// <summary>
    /// Stores a message from the server. A message already kept is replaced, but a read mark made
    /// on this device stays.
    /// </summary>
    public void AddMessageInNative(Message message)
    {
        if (message == null)
        {
            return;
        }
        int index = messages.FindIndex(m => m.id == message.id);
        if (index >= 0)
        {
            Message old = messages[index];
            if (old.androidIsRead == 1) message.androidIsRead = 1;
            if (old.iosIsRead == 1) message.iosIsRead = 1;
            messages[index] = message;
        }
        else
        {
            messages.Add(message);
        }
        Save();
    }

    /// <summary>
    /// Marks the message read (on both platforms: it has been read on this device).
    /// </summary>
    public void ReadMesage(long messageId)
    {
        Message message = messages.Find(m => m.id == messageId);
        if (message == null)
        {
            return;
        }
        message.androidIsRead = 1;
        message.iosIsRead = 1;
        Save();
    }

    /// <summary>
    /// Number of kept messages not yet read on the platform osType (0 Android, otherwise iOS).
    /// </summary>
    public int GetUnReadMessNum(int osType)
    {
        int num = 0;
        foreach (Message message in messages)
        {
            int? isRead = osType == 0 ? message.androidIsRead : message.iosIsRead;
            if (isRead != 1)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// The kept messages, newest first.
    /// </summary>
    public List<Message> GetMessages()
    {
        return messages.OrderByDescending(m => m.time ?? 0).ThenByDescending(m => m.id).ToList();
    }

    private void Save()
    {
        NativeStorage.PutObject(STORAGE_KEY, messages);
    }
}
