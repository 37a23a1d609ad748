// Stand-in for the SignalSender helper: each receiver gets its action sent as a message.
using UnityEngine;

[System.Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public string action;
}

[System.Serializable]
public class SignalSender
{
    public ReceiverItem[] receivers = new ReceiverItem[0];

    public void SendSignals(MonoBehaviour sender)
    {
        foreach (ReceiverItem item in receivers) item.receiver.SendMessage(item.action, sender);
    }
}
