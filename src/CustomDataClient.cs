using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The UDP link to the drone: control packets go out, status packets come back and are handed
/// to m_OnRecvEvent on the main thread.
/// </summary>
public class CustomDataClient : MonoBehaviour
{
    public string ip = "127.0.0.1";
    public int port = 8090;
    public bool pause;
    public UnityEvent<byte[]> m_OnRecvEvent = new UnityEvent<byte[]>();

    private UdpClient client;

    /// <summary>Opens the socket, or opens it again.</summary>
    public void InitSocket()
    {
        CloseSocket();
        client = new UdpClient(0);
        Debug.Log("Data link to " + ip + ":" + port);
    }

    /// <summary>Sends a packet written as hex pairs, "66 80 ...", unless paused.</summary>
    public void Send(string text)
    {
        if (!pause)
        {
            SendOff(text);
        }
    }

    public void SendOff(string text)
    {
        if (client == null)
        {
            return;
        }
        string[] pairs = text.Split(' ');
        byte[] bytes = new byte[pairs.Length];
        for (int i = 0; i < pairs.Length; i++)
        {
            bytes[i] = Convert.ToByte(pairs[i], 16);
        }
        try
        {
            client.Send(bytes, bytes.Length, ip, port);
        }
        catch (SocketException e)
        {
            Debug.LogError("Data link: " + e.Message);
        }
    }

    void Update()
    {
        while (client != null && client.Available > 0)
        {
            IPEndPoint from = null;
            m_OnRecvEvent.Invoke(client.Receive(ref from));
        }
    }

    void OnDisable()
    {
        CloseSocket();
    }

    private void CloseSocket()
    {
        if (client != null)
        {
            client.Close();
            client = null;
        }
    }
}
