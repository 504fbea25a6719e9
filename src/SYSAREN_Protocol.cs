using System;

/// <summary>
/// The SYSAREN control packet: HEAD AIL ELE THR RUDD FLAG CLOUDROT CHECK END, where CHECK is the
/// XOR of the six bytes between HEAD and CHECK.
/// </summary>
public class SYSAREN_Protocol
{
    private static SYSAREN_Protocol instance;
    public static SYSAREN_Protocol Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SYSAREN_Protocol();
            }
            return instance;
        }
    }

    public byte HEAD = 0x66;
    public byte END = 0x99;
    public byte AIL = 128;
    public byte ELE = 128;
    public byte RUDD = 128;
    public byte THR = 0;
    public byte FLAG = 0;
    public int CLOUDROT = 50;

    public byte[] data
    {
        get { return Packet(AIL, ELE, THR, RUDD, FLAG); }
    }

    /// <summary>The same packet with the controls off.</summary>
    public byte[] offData
    {
        get { return Packet(128, 128, 0, 128, 0); }
    }

    private byte[] Packet(byte ail, byte ele, byte thr, byte rudd, byte flag)
    {
        byte[] packet = new byte[] { HEAD, ail, ele, thr, rudd, flag, (byte)CLOUDROT, 0, END };
        for (int i = 1; i < 7; i++)
        {
            packet[7] ^= packet[i];
        }
        return packet;
    }

    public override string ToString()
    {
        return BitConverter.ToString(data).Replace('-', ' ');
    }
}
