using System;
using System.Collections.Generic;
using System.Reflection;
using NetworkLibrary;
using NetworkLibrary.PacketType;
using Xunit;

// Every message a catalogue makes from its SUP/SUB survives the NetworkLibrary encoding with its values.
public class PacketCatalogueTests
{
    public static IEnumerable<object[]> Catalogues()
    {
        yield return new object[] { new GameServer.CGamePacket() };
        yield return new object[] { new PVPServer.CPVPPacket() };
        yield return new object[] { new VersionServer.CVersionPacket() };
        yield return new object[] { new LogServer.CLogPacket() };
        // ChatServer.CChatPacket makes no message: its SUB enum is empty and GetLastObject answers null.
    }

    [Theory]
    [MemberData(nameof(Catalogues))]
    public void EveryMessageRoundTripsWithItsValues(Packet catalogue)
    {
        var rng = new Random(7);
        Type type = catalogue.GetType();
        int count = 0;
        foreach (object sup in Enum.GetValues(type.GetNestedType("SUP")))
        foreach (object sub in Enum.GetValues(type.GetNestedType("SUB")))
        {
            if (catalogue.GetLastObject((int)sup, (int)sub) is not Packet.PKS_PACKET message)
                continue;
            Fill(message, rng);
            message.sError = (short)rng.Next(short.MaxValue);
            byte[] bytes = message.ToBytes();
            Assert.Equal(message.GetSize(), bytes.Length);

            // Read back by the header the message itself carries: CLogPacket's LS_GS channel makes
            // LS_GCM_INSERT_NOTIFICATION, whose header says LS_GCM; nothing is ever sent on LS_GS.
            Packet.PKS_PACKET back = catalogue.ToPacket(bytes, 0);
            Assert.Equal(message.GetType(), back.GetType());
            Assert.Equal(message.sError, back.sError);
            Assert.Equal(bytes, back.ToBytes());
            count++;
        }
        Assert.True(count > 0);
    }

    // Gives every wire field of a message (and of its composite fields and array elements) a random value.
    static void Fill(object target, Random rng)
    {
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(target);
            if (value is PrimitiveType primitive)
                FillValue(primitive, rng);
        }
    }

    static void FillValue(PrimitiveType value, Random rng)
    {
        switch (value)
        {
            case PByte p: p.n = (byte)rng.Next(256); break;
            case PBool p: p.b = true; break;
            case PShort p: p.n = (short)rng.Next(short.MaxValue); break;
            case PInteger p: p.n = rng.Next(); break;
            case PLong p: p.n = rng.NextInt64(); break;
            case PFloat p: p.f = (float)rng.NextDouble(); break;
            case PString p: p.str = "s" + rng.Next(); break;
            case PDateTime p: p.time = new DateTime(2020, 1, 1).AddSeconds(rng.Next()); break;
            case PGuid p: p.guid = Guid.NewGuid(); break;
            default:
                FieldInfo array = value.GetType().GetField("array");
                if (array != null)
                {
                    Type element = array.FieldType.GetElementType();
                    Array items = Array.CreateInstance(element, 2);
                    for (int i = 0; i < items.Length; i++)
                    {
                        var item = (PrimitiveType)Activator.CreateInstance(element);
                        FillValue(item, rng);
                        items.SetValue(item, i);
                    }
                    array.SetValue(value, items);
                }
                else
                    Fill(value, rng);
                break;
        }
    }
}
