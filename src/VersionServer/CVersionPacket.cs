/*
 * Defines the packets exchanged with the version server, plus a factory that builds an empty
 * packet for a received pair of type codes. GetLastObject casts its two integers to SUP (route)
 * and SUB (message). It returns a new instance for every pair it recognises and null for any other
 * pair, including a SUB that belongs to a different route. Each packet class passes its route
 * code, message code and field count to the base constructor, then fills the fields array with its
 * members in a fixed order.
 */
namespace VersionServer
{
    using NetworkLibrary;
    using NetworkLibrary.PacketType;

    public class CVersionPacket : Packet
    {
        public CVersionPacket()
        {
        }

        /// <summary>
        /// Example: a = 1, b = 0 gives C_VS with C_VS_REQ_LOGIN and a new C_VS_REQ_LOGIN; a = 1, b
        /// = 1 breaks out of the switch and returns null.
        /// </summary>
        public override object GetLastObject(int a, int b)
        {
            SUP sup = (SUP) a;
            SUB sub = (SUB) b;
            switch (sup)
            {
                case SUP.VS_C:
                    if (sub != SUB.VS_C_RES_LOGIN)
                    {
                        // A mismatched message code breaks to the final return null.
                        break;
                    }
                    return new VS_C_RES_LOGIN();

                case SUP.C_VS:
                    if (sub != SUB.C_VS_REQ_LOGIN)
                    {
                        break;
                    }
                    return new C_VS_REQ_LOGIN();

                case SUP.VS_GS:
                    switch (sub)
                    {
                        case SUB.VS_GS_RES_CONNECTION:
                            return new VS_GS_RES_CONNECTION();

                        case SUB.VS_GS_KEEP_ALIVE:
                            return new VS_GS_KEEP_ALIVE();

                        case SUB.VS_GS_SERVER_INFO:
                            return new VS_GS_SERVER_INFO();

                        case SUB.VS_GS_SERVER_CHECK_INFO:
                            return new VS_GS_SERVER_CHECK_INFO();
                    }
                    break;

                case SUP.GS_VS:
                    switch (sub)
                    {
                        case SUB.GS_VS_REQ_CONNECTION:
                            return new GS_VS_REQ_CONNECTION();

                        case SUB.GS_VS_KEEP_ALIVE:
                            return new GS_VS_KEEP_ALIVE();

                        case SUB.GS_VS_SERVER_INFO:
                            return new GS_VS_SERVER_INFO();

                        case SUB.GS_VS_SERVER_CHECK_INFO:
                            return new GS_VS_SERVER_CHECK_INFO();
                    }
                    break;
            }
            return null;
        }

        public class C_VS_REQ_LOGIN : Packet.PKS_PACKET
        {
            public PString clientVersion = new PString();
            public PByte platform = new PByte();

            /// <summary>
            /// Arguments are the C_VS route (1), the C_VS_REQ_LOGIN message (0) and 2, the number
            /// of field slots filled below; every packet here follows the same pattern.
            /// </summary>
            public C_VS_REQ_LOGIN() : base((byte) 1, (byte) 0, 2)
            {
                // Field slots are filled by index in declaration order.
                this.fields[0] = this.clientVersion;
                this.fields[1] = this.platform;
            }
        }

        public class GS_VS_KEEP_ALIVE : Packet.PKS_PACKET
        {
            /// <summary>
            /// Carries no fields, so only the route and message codes identify it.
            /// </summary>
            public GS_VS_KEEP_ALIVE() : base((byte) 3, (byte) 4, 0)
            {
            }
        }

        public class GS_VS_REQ_CONNECTION : Packet.PKS_PACKET
        {
            public PString serverName = new PString();
            public PString serverAddress = new PString();
            /// <summary>
            /// Port and user limit are short values here, while VS_C_RES_LOGIN carries its port as
            /// an integer.
            /// </summary>
            public PShort serverPort = new PShort();
            public PShort maxUsers = new PShort();
            public PByte serverType = new PByte();

            public GS_VS_REQ_CONNECTION() : base((byte) 3, (byte) 2, 5)
            {
                this.fields[0] = this.serverName;
                this.fields[1] = this.serverAddress;
                this.fields[2] = this.serverPort;
                this.fields[3] = this.maxUsers;
                this.fields[4] = this.serverType;
            }
        }

        public class GS_VS_SERVER_CHECK_INFO : Packet.PKS_PACKET
        {
            public GS_VS_SERVER_CHECK_INFO() : base((byte) 3, (byte) 8, 0)
            {
            }
        }

        public class GS_VS_SERVER_INFO : Packet.PKS_PACKET
        {
            public PInteger userCount = new PInteger();
            public PFloat serverLoad = new PFloat();
            public PInteger roomCount = new PInteger();
            public PInteger memoryUsage = new PInteger();

            public GS_VS_SERVER_INFO() : base((byte) 3, (byte) 6, 4)
            {
                this.fields[0] = this.userCount;
                this.fields[1] = this.serverLoad;
                this.fields[2] = this.roomCount;
                this.fields[3] = this.memoryUsage;
            }
        }

        /// <summary>
        /// Codes are positional: messages to the version server take even values and its replies
        /// the odd value after them, so reordering members changes every message code.
        /// </summary>
        public enum SUB
        {
            C_VS_REQ_LOGIN,
            VS_C_RES_LOGIN,
            GS_VS_REQ_CONNECTION,
            VS_GS_RES_CONNECTION,
            GS_VS_KEEP_ALIVE,
            VS_GS_KEEP_ALIVE,
            GS_VS_SERVER_INFO,
            VS_GS_SERVER_INFO,
            GS_VS_SERVER_CHECK_INFO,
            VS_GS_SERVER_CHECK_INFO
        }

        /// <summary>
        /// VS_C and VS_GS are sent by the version server, C_VS and GS_VS to it; the numeric values
        /// match the first argument of each packet's base constructor.
        /// </summary>
        public enum SUP
        {
            VS_C,
            C_VS,
            VS_GS,
            GS_VS
        }

        public class VS_C_RES_LOGIN : Packet.PKS_PACKET
        {
            public PString serverAddress = new PString();
            public PString latestVersion = new PString();
            public PInteger serverPort = new PInteger();
            public PByte result = new PByte();
            public PString patchAddress = new PString();
            public PInteger patchSize = new PInteger();

            /// <summary>
            /// Route VS_C (0), message VS_C_RES_LOGIN (1), and six field slots filled below.
            /// </summary>
            public VS_C_RES_LOGIN() : base((byte) 0, (byte) 1, 6)
            {
                this.fields[0] = this.serverAddress;
                this.fields[1] = this.latestVersion;
                this.fields[2] = this.serverPort;
                this.fields[3] = this.result;
                this.fields[4] = this.patchAddress;
                this.fields[5] = this.patchSize;
            }
        }

        public class VS_GS_KEEP_ALIVE : Packet.PKS_PACKET
        {
            public VS_GS_KEEP_ALIVE() : base((byte) 2, (byte) 5, 0)
            {
            }
        }

        public class VS_GS_RES_CONNECTION : Packet.PKS_PACKET
        {
            public VS_GS_RES_CONNECTION() : base((byte) 2, (byte) 3, 0)
            {
            }
        }

        public class VS_GS_SERVER_CHECK_INFO : Packet.PKS_PACKET
        {
            public PInteger checkCode = new PInteger();
            public PString checkMessage = new PString();

            /// <summary>
            /// Route VS_GS (2), message VS_GS_SERVER_CHECK_INFO (9), two fields.
            /// </summary>
            public VS_GS_SERVER_CHECK_INFO() : base((byte) 2, (byte) 9, 2)
            {
                this.fields[0] = this.checkCode;
                this.fields[1] = this.checkMessage;
            }
        }

        public class VS_GS_SERVER_INFO : Packet.PKS_PACKET
        {
            /// <summary>
            /// Unlike GS_VS_SERVER_INFO, which carries four fields, this reply carries none.
            /// </summary>
            public VS_GS_SERVER_INFO() : base((byte) 2, (byte) 7, 0)
            {
            }
        }
    }
}
