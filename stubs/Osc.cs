/**
 * 
 * A small working replacement for the OSC library that the hub talks to the plugins through:
 * OSC 1.0 messages with int32, float32 and string arguments over real UDP, and only the members
 * that the hub calls.
 * 
 */

using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class OscMessage
{
    public string address;

    private readonly List<object> arguments = new List<object>();

    public OscMessage(string address)
    {
        this.address = address;
    }

    public void Add(string value)
    {
        arguments.Add(value);
    }

    public void Add(int value)
    {
        arguments.Add(value);
    }

    public void Add(float value)
    {
        arguments.Add(value);
    }

    public void Clear()
    {
        arguments.Clear();
    }

    /// <summary>
    /// The argument at that index, or null where there is none.
    /// </summary>
    public object Get(int index)
    {
        return index >= 0 && index < arguments.Count ? arguments[index] : null;
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder(address);
        foreach (object argument in arguments)
        {
            text.Append(' ').Append(Convert.ToString(argument, CultureInfo.InvariantCulture));
        }

        return text.ToString();
    }

    internal byte[] Encode()
    {
        MemoryStream packet = new MemoryStream();
        StringBuilder tags = new StringBuilder(",");
        MemoryStream values = new MemoryStream();
        byte[] word = new byte[4];

        foreach (object argument in arguments)
        {
            if (argument is int)
            {
                tags.Append('i');
                BinaryPrimitives.WriteInt32BigEndian(word, (int)argument);
                values.Write(word, 0, 4);
            }
            else if (argument is float)
            {
                tags.Append('f');
                BinaryPrimitives.WriteSingleBigEndian(word, (float)argument);
                values.Write(word, 0, 4);
            }
            else
            {
                tags.Append('s');
                WriteString(values, (string)argument);
            }
        }

        WriteString(packet, address);
        WriteString(packet, tags.ToString());
        values.WriteTo(packet);
        return packet.ToArray();
    }

    internal static OscMessage Decode(byte[] packet)
    {
        int position = 0;
        OscMessage message = new OscMessage(ReadString(packet, ref position));
        string tags = ReadString(packet, ref position);

        // The first character of the type tag string is the comma.
        for (int i = 1; i < tags.Length; i++)
        {
            switch (tags[i])
            {
                case 'i':
                    message.Add(BinaryPrimitives.ReadInt32BigEndian(packet.AsSpan(position, 4)));
                    position += 4;
                    break;

                case 'f':
                    message.Add(BinaryPrimitives.ReadSingleBigEndian(packet.AsSpan(position, 4)));
                    position += 4;
                    break;

                case 's':
                    message.Add(ReadString(packet, ref position));
                    break;

                default:
                    throw new FormatException("OSC type tag '" + tags[i] + "' is not supported");
            }
        }

        return message;
    }

    // An OSC string ends with a zero byte and is padded with zeros to a multiple of 4 bytes.
    private static void WriteString(MemoryStream stream, string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
        stream.Write(new byte[4 - bytes.Length % 4], 0, 4 - bytes.Length % 4);
    }

    private static string ReadString(byte[] packet, ref int position)
    {
        int end = Array.IndexOf(packet, (byte)0, position);
        if (end < 0)
        {
            throw new FormatException("OSC string is not terminated");
        }

        string value = Encoding.UTF8.GetString(packet, position, end - position);
        position = (end / 4 + 1) * 4;
        return value;
    }
}

/// <summary>
/// What the sender and the receiver share: one UDP socket while open, and the mapped handlers.
/// </summary>
public abstract class OscPort : MonoBehaviour
{
    protected UdpClient socket;
    protected Action<OscMessage> handlers;

    public void Close()
    {
        if (socket != null)
        {
            socket.Close();
            socket = null;
        }
    }

    public void MapAnyMessage(Action<OscMessage> handler)
    {
        handlers += handler;
    }
}

public class OscOut : OscPort
{
    private IPEndPoint remote;

    public void Open(int port, string ipAddress)
    {
        // The socket is not connected, so a port that nobody listens on does not fail later sends.
        socket = new UdpClient();
        remote = new IPEndPoint(IPAddress.Parse(ipAddress), port);
    }

    /// <summary>
    /// Encodes and sends at once, so the caller may clear and refill the message right after.
    /// Nothing is sent while the port is closed.
    /// </summary>
    public void Send(OscMessage message)
    {
        if (socket == null)
        {
            return;
        }

        byte[] packet = message.Encode();
        socket.Send(packet, packet.Length, remote);

        if (handlers != null)
        {
            handlers(message);
        }
    }
}

public class OscIn : OscPort
{
    /// <summary>
    /// The loopback address, so that no traffic leaves this machine.
    /// </summary>
    public static string localIpAddress { get { return IPAddress.Loopback.ToString(); } }

    /// <summary>
    /// No multicast group is joined: the hub opens its ports with an empty address.
    /// </summary>
    public void Open(int port, string multicastAddress)
    {
        socket = new UdpClient(port);
    }

    // Polled by the frame loop, so handlers run on its thread and not on the socket's.
    private void Update()
    {
        while (socket != null && socket.Available > 0)
        {
            IPEndPoint sender = null;
            OscMessage message = OscMessage.Decode(socket.Receive(ref sender));

            if (handlers != null)
            {
                handlers(message);
            }
        }
    }
}
