/*
 * Defines the messages of a PVP network channel: direction codes (SUP), message ids (SUB), one
 * nested class per message, and composite field types for vectors and damage records. Each message
 * class passes its SUP, SUB and a field count to the PKS_PACKET base constructor, then stores its
 * typed members into the inherited fields array in a fixed order. GetLastObject is the
 * receive-side factory: it turns a raw direction/id pair into a fresh, empty message through one
 * switch per direction, or null when the pair is unknown. The composite types serialize their
 * members one after another through a buffer position shared by ref, so write order, read order
 * and size must stay in step.
 */
using UnityEngine;
using NetworkLibrary;
using NetworkLibrary.PacketType;

namespace PVPServer
{
    public class CPVPPacket : Packet
    {
        /// <summary>
        /// Static, so a single value is shared by every packet instance in the process; it starts
        /// true and can be changed by any caller at any time.
        /// </summary>
        public static bool isNetSyncDataCheck = true;
        /// <summary>
        /// Direction codes passed as subType to GetLastObject; each one selects one of the four
        /// per-direction factory switches below, so a new direction needs both a value here and a
        /// case there.
        /// </summary>
        public enum SUP : int
        {
            C_PVP=30,
            PVP_C=31,
            GS_PVP=32,
            PVP_GS=33,
        };
        /// <summary>
        /// Message ids are shared across directions: client-channel ids run from 0 to 23 with even
        /// values for client requests and the next odd value for the matching reply, and the
        /// server-channel ids follow the same even/odd pairing.
        /// </summary>
        public enum SUB : int
        {
            C_PVP_REQ_LOGIN=0,
            PVP_C_RES_LOGIN=1,
            C_PVP_KEEP_ALIVE=2,
            PVP_C_KEEP_ALIVE=3,
            C_PVP_COMPLETE_LOADING=4,
            PVP_C_COMPLETE_LOADING=5,
            C_PVP_GAME_COMPLETE_LOADING=6,
            PVP_C_GAME_COMPLETE_LOADING=7,
            C_PVP_SYNK_START_DEFENSE=8,
            PVP_C_SYNK_START_DEFENSE=9,
            C_PVP_SYNK_START_ATTACK=10,
            PVP_C_SYNK_START_ATTACK=11,
            C_PVP_SYNK_SKILL_READY=12,
            PVP_C_SYNK_SKILL_READY=13,
            C_PVP_SYNK_ATTACK_READY=14,
            PVP_C_SYNK_ATTACK_READY=15,
            C_PVP_SYNK_ATTACK_SHOOT=16,
            PVP_C_SYNK_ATTACK_SHOOT=17,
            C_PVP_SYNK_DAMAGE=18,
            PVP_C_SYNK_DAMAGE=19,
            C_PVP_SYNK_CREATE_MONSTER=20,
            PVP_C_SYNK_CREATE_MONSTER=21,
            C_PVP_SYNK_REMOVE_UNIT=22,
            PVP_C_SYNK_REMOVE_UNIT=23,
            /// <summary>
            /// Server-to-server ids start at 100, leaving a gap after the client ids, so the two
            /// ranges cannot collide when both are cast from the same int.
            /// </summary>
            GS_PVP_REQ_CONNECTION=100,
            PVP_GS_RES_CONNECTION=101,
            GS_PVP_KEEP_ALIVE=102,
            PVP_GS_KEEP_ALIVE=103,
            GS_PVP_CREATE_ROOM=104,
            PVP_GS_CREATE_ROOM=105,
            GS_PVP_PVP_USER_LIST=106,
            PVP_GS_PVP_USER_LIST=107,
            GS_PVP_PVP_USER_LOG_OUT=108,
            PVP_GS_PVP_USER_LOG_OUT=109,
            /// <summary>
            /// One past the highest id in use; no factory switch creates a packet for it.
            /// </summary>
            MAX=110,
        };
        /*------------------ SUB Packet Pool --------------------*/		
        public class C_PVP_REQ_LOGIN : PKS_PACKET
        {	 
	        public PLong userID = new PLong ();         
	        public PLong authKey = new PLong ();  
		    /// <summary>
		    /// The third base argument is the number of entries stored in fields; in every class
		    /// here it equals the count of assignments that follow, and a new member needs both the
		    /// count raised and an assignment added.
		    /// </summary>
		    public C_PVP_REQ_LOGIN():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_REQ_LOGIN, 2) 
				{
                    // The running index fixes each member's slot in fields, so reordering these
                    // assignments changes the slot order without touching any other code.
                    int i = 0;
				    fields[ i++ ] = userID;
				    fields[ i++ ] = authKey; 
			    } 
		}

        /// <summary>
        /// Login reply carrying an int result and two single-byte values; the client request above
        /// carries two longs instead.
        /// </summary>
        public class PVP_C_RES_LOGIN : PKS_PACKET
        {	 
	        public PInteger result = new PInteger ();         
	        public PByte ready = new PByte ();         
	        public PByte attacker = new PByte ();    

		    public PVP_C_RES_LOGIN():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_RES_LOGIN, 3) 
				{
                    int i = 0;
				    fields[ i++ ] = result;
				    fields[ i++ ] = ready;
				    fields[ i++ ] = attacker; 
			    } 
		}

        /// <summary>
        /// Zero-field message: only its SUP/SUB pair is carried, and its constructor stores nothing
        /// into fields.
        /// </summary>
        public class C_PVP_KEEP_ALIVE : PKS_PACKET
        {	 
		    public C_PVP_KEEP_ALIVE():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_KEEP_ALIVE, 0) 
				{
			    } 
		}

        public class PVP_C_KEEP_ALIVE : PKS_PACKET
        {	 
		    public PVP_C_KEEP_ALIVE():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_KEEP_ALIVE, 0) 
				{
			    } 
		}

        public class C_PVP_COMPLETE_LOADING : PKS_PACKET
        {	 
		    public C_PVP_COMPLETE_LOADING():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_COMPLETE_LOADING, 0) 
				{
			    } 
		}

        public class PVP_C_COMPLETE_LOADING : PKS_PACKET
        {	 
	        /// <summary>
	        /// The only member of the loading reply, stored in slot 0.
	        /// </summary>
	        public PBool isReady = new PBool ();    

		    public PVP_C_COMPLETE_LOADING():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_COMPLETE_LOADING, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = isReady; 
			    } 
		}

        public class C_PVP_GAME_COMPLETE_LOADING : PKS_PACKET
        {	 
		    public C_PVP_GAME_COMPLETE_LOADING():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_GAME_COMPLETE_LOADING, 0) 
				{
			    } 
		}

        public class PVP_C_GAME_COMPLETE_LOADING : PKS_PACKET
        {	 
	        /// <summary>
	        /// The game-loading reply carries an int id, while several other replies identify users
	        /// with a long.
	        /// </summary>
	        public PInteger myID = new PInteger ();    

		    public PVP_C_GAME_COMPLETE_LOADING():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_GAME_COMPLETE_LOADING, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = myID; 
			    } 
		}

        /// <summary>
        /// Request and reply for defense start have the same two int members in the same slot
        /// order.
        /// </summary>
        public class C_PVP_SYNK_START_DEFENSE : PKS_PACKET
        {	 
	        public PInteger gamePosUserID = new PInteger ();         
	        public PInteger gameRoomUserID = new PInteger ();    

		    public C_PVP_SYNK_START_DEFENSE():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_START_DEFENSE, 2) 
				{
                    int i = 0;
				    fields[ i++ ] = gamePosUserID;
				    fields[ i++ ] = gameRoomUserID; 
			    } 
		}

        public class PVP_C_SYNK_START_DEFENSE : PKS_PACKET
        {	 
	        public PInteger gamePosUserID = new PInteger ();         
	        public PInteger gameRoomUserID = new PInteger ();    

		    public PVP_C_SYNK_START_DEFENSE():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_START_DEFENSE, 2) 
				{
                    int i = 0;
				    fields[ i++ ] = gamePosUserID;
				    fields[ i++ ] = gameRoomUserID; 
			    } 
		}

        public class C_PVP_SYNK_START_ATTACK : PKS_PACKET
        {	 
		    public C_PVP_SYNK_START_ATTACK():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_START_ATTACK, 0) 
				{
			    } 
		}

        public class PVP_C_SYNK_START_ATTACK : PKS_PACKET
        {	 
		    public PVP_C_SYNK_START_ATTACK():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_START_ATTACK, 0) 
				{
			    } 
		}

        public class C_PVP_SYNK_SKILL_READY : PKS_PACKET
        {	 
	        public PByte skillState = new PByte ();    

		    public C_PVP_SYNK_SKILL_READY():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_SKILL_READY, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = skillState; 
			    } 
		}

        public class PVP_C_SYNK_SKILL_READY : PKS_PACKET
        {	 
	        /// <summary>
	        /// The reply puts a long userID in front of the same skill-state byte the request
	        /// carries, so the reply has one more field.
	        /// </summary>
	        public PLong userID = new PLong ();         
	        public PByte skillState = new PByte ();    

		    public PVP_C_SYNK_SKILL_READY():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_SKILL_READY, 2) 
				{
                    int i = 0;
				    fields[ i++ ] = userID;
				    fields[ i++ ] = skillState; 
			    } 
		}

        public class C_PVP_SYNK_ATTACK_READY : PKS_PACKET
        {	 
		    public C_PVP_SYNK_ATTACK_READY():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_ATTACK_READY, 0) 
				{
			    } 
		}

        public class PVP_C_SYNK_ATTACK_READY : PKS_PACKET
        {	 
	        public PLong userID = new PLong ();    

		    public PVP_C_SYNK_ATTACK_READY():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_ATTACK_READY, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = userID; 
			    } 
		}

        public class C_PVP_SYNK_ATTACK_SHOOT : PKS_PACKET
        {	 
	        /// <summary>
	        /// Six members in slot order: a composite vector, an int angle, a float, a byte, a long
	        /// and a bool.
	        /// </summary>
	        public PackVector3 position = new PackVector3 ();         
	        public PInteger angle = new PInteger ();         
	        public PFloat exhausting_hp = new PFloat ();         
	        public PByte type = new PByte ();         
	        public PLong target = new PLong ();         
	        public PBool is_range = new PBool ();    

		    public C_PVP_SYNK_ATTACK_SHOOT():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_ATTACK_SHOOT, 6) 
				{
                    int i = 0;
				    fields[ i++ ] = position;
				    fields[ i++ ] = angle;
				    fields[ i++ ] = exhausting_hp;
				    fields[ i++ ] = type;
				    fields[ i++ ] = target;
				    fields[ i++ ] = is_range; 
			    } 
		}

        public class PVP_C_SYNK_ATTACK_SHOOT : PKS_PACKET
        {	 
	        /// <summary>
	        /// The reply repeats the request's six members in the same order after a leading
	        /// userID, giving 7 fields; the request's slot 0 becomes the reply's slot 1.
	        /// </summary>
	        public PLong userID = new PLong ();         
	        public PackVector3 position = new PackVector3 ();         
	        public PInteger angle = new PInteger ();         
	        public PFloat exhausting_hp = new PFloat ();         
	        public PByte type = new PByte ();         
	        public PLong target = new PLong ();         
	        public PBool is_range = new PBool ();    

		    public PVP_C_SYNK_ATTACK_SHOOT():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_ATTACK_SHOOT, 7) 
				{
                    int i = 0;
				    fields[ i++ ] = userID;
				    fields[ i++ ] = position;
				    fields[ i++ ] = angle;
				    fields[ i++ ] = exhausting_hp;
				    fields[ i++ ] = type;
				    fields[ i++ ] = target;
				    fields[ i++ ] = is_range; 
			    } 
		}

        public class C_PVP_SYNK_DAMAGE : PKS_PACKET
        {	 
	        /// <summary>
	        /// The whole damage record is stored as one composite field, so fields holds a single
	        /// entry and PackDamage handles its members.
	        /// </summary>
	        public PackDamage packDamage = new PackDamage ();    

		    public C_PVP_SYNK_DAMAGE():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_DAMAGE, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = packDamage; 
			    } 
		}

        public class PVP_C_SYNK_DAMAGE : PKS_PACKET
        {	 
	        public PackDamage packDamage = new PackDamage ();    

		    public PVP_C_SYNK_DAMAGE():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_DAMAGE, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = packDamage; 
			    } 
		}

        public class C_PVP_SYNK_CREATE_MONSTER : PKS_PACKET
        {	 
	        public PInteger index = new PInteger ();         
	        public PByte isLeft = new PByte ();         
	        public PInteger type = new PInteger ();         
	        public PString name = new PString ();    

		    public C_PVP_SYNK_CREATE_MONSTER():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_CREATE_MONSTER, 4) 
				{
                    int i = 0;
				    fields[ i++ ] = index;
				    fields[ i++ ] = isLeft;
				    fields[ i++ ] = type;
				    fields[ i++ ] = name; 
			    } 
		}

        public class PVP_C_SYNK_CREATE_MONSTER : PKS_PACKET
        {	 
	        /// <summary>
	        /// The reply's order differs from the request: runtimeIndex comes first, then isLeft,
	        /// index, name and type, while the request sends index, isLeft, type and name.
	        /// </summary>
	        public PInteger runtimeIndex = new PInteger ();         
	        public PByte isLeft = new PByte ();         
	        public PInteger index = new PInteger ();         
	        public PString name = new PString ();         
	        public PInteger type = new PInteger ();    

		    public PVP_C_SYNK_CREATE_MONSTER():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_CREATE_MONSTER, 5) 
				{
                    int i = 0;
				    fields[ i++ ] = runtimeIndex;
				    fields[ i++ ] = isLeft;
				    fields[ i++ ] = index;
				    fields[ i++ ] = name;
				    fields[ i++ ] = type; 
			    } 
		}

        public class C_PVP_SYNK_REMOVE_UNIT : PKS_PACKET
        {	 
	        public PInteger runtimeIndex = new PInteger ();    

		    public C_PVP_SYNK_REMOVE_UNIT():
			    base( (int) SUP.C_PVP, (int) SUB.C_PVP_SYNK_REMOVE_UNIT, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = runtimeIndex; 
			    } 
		}

        public class PVP_C_SYNK_REMOVE_UNIT : PKS_PACKET
        {	 
	        /// <summary>
	        /// Unlike the skill, attack-ready and shoot replies, this reply's userID is an int
	        /// rather than a long.
	        /// </summary>
	        public PInteger userID = new PInteger ();         
	        public PInteger runtimeIndex = new PInteger ();    

		    public PVP_C_SYNK_REMOVE_UNIT():
			    base( (int) SUP.PVP_C, (int) SUB.PVP_C_SYNK_REMOVE_UNIT, 2) 
				{
                    int i = 0;
				    fields[ i++ ] = userID;
				    fields[ i++ ] = runtimeIndex; 
			    } 
		}

        /*------------------ SUB Pool --------------------*/		
        /// <summary>
        /// Custom Type
        /// </summary>	
        public class PackVector2 : PrimitiveType
        { 
			/// <summary>
			/// Two float members; ToBytes, ToType, GetSize and Assign all handle them in x then y
			/// order.
			/// </summary>
			public PFloat x = new PFloat (); 
            public PFloat y = new PFloat (); 
			
			public PackVector2(){ }
            /// <summary>
            /// Writes the Unity vector's components into the existing members, so the same
            /// PackVector2 can be refilled before each send.
            /// </summary>
            public void Copy(UnityEngine.Vector2 vec)
            {
                x.f = vec.x;
                y.f = vec.y;
            }

            /// <summary>
            /// Returns a new Unity Vector2 built from the current member values; later changes to x
            /// or y do not affect a vector already returned.
            /// </summary>
            public UnityEngine.Vector2 Vector2()
            {
                return new UnityEngine.Vector2(x.f, y.f);
            }
			
            public void Copy(float x1, float y1)
            {
                x.f = x1;
                y.f = y1;
            }
			
			/// <summary>
			/// Each member writes at pos and advances it, so x occupies the bytes just before y and
			/// pos ends after the last byte written.
			/// </summary>
			public override void ToBytes(byte[] buff, ref int pos)
			 {
                x.ToBytes(buff, ref pos); 
                y.ToBytes(buff, ref pos); 
			} 
			
			/// <summary>
			/// Reads must follow the same x-then-y order as ToBytes, or the two values swap.
			/// </summary>
			public override void ToType(byte[] buff, ref int pos)
			 {
                 x.ToType(buff, ref pos); 
                 y.ToType(buff, ref pos); 
			} 
			
			/// <summary>
			/// Get Custom Type Size
			/// </summary>	
			public override int GetSize() 
			{			 
   		        // The size is the sum of the members' sizes.
   		        int _size = 0;
                _size += x.GetSize();
                _size += y.GetSize();
				return _size;
			} 
			
			public override void Assign( PrimitiveType rhs ) 
			{
				// The as cast gives null for a null rhs or one of another type, and then t.x
				// throws NullReferenceException.
				PackVector2 t = rhs as PackVector2;
                this.x.Assign(t.x);
                this.y.Assign(t.y);
			} 
		};
		
        /// <summary>
        /// Custom Type
        /// </summary>	
        public class PackVector3 : PrimitiveType
        { 
			/// <summary>
			/// Three float members, always handled in x, y, z order by every method below.
			/// </summary>
			public PFloat x = new PFloat (); 
            public PFloat y = new PFloat (); 
            public PFloat z = new PFloat ();
			
			public PackVector3(){ }
            /// <summary>
            /// Refills this instance from a Unity vector in place.
            /// </summary>
            public void Copy(UnityEngine.Vector3 vec)
            {
                x.f = vec.x;
                y.f = vec.y;
                z.f = vec.z;
            }

            /// <summary>
            /// Builds a new Unity Vector3 from the current member values on each call.
            /// </summary>
            public UnityEngine.Vector3 Vector3()
            {
                return new UnityEngine.Vector3(x.f, y.f, z.f);
            }
			
            public void Copy(float x1, float y1, float z1)
            {
                x.f = x1;
                y.f = y1;
                z.f = z1;
			}
			
			/// <summary>
			/// Writes x, y and z back to back from pos; the ref parameter carries the advanced
			/// position on to the next field.
			/// </summary>
			public override void ToBytes(byte[] buff, ref int pos)
			 {
                x.ToBytes(buff, ref pos); 
                y.ToBytes(buff, ref pos); 
                z.ToBytes(buff, ref pos);
			} 
			
			public override void ToType(byte[] buff, ref int pos)
			 {
                 x.ToType(buff, ref pos); 
                 y.ToType(buff, ref pos); 
                 z.ToType(buff, ref pos);
			} 
			
			/// <summary>
			/// Get Custom Type Size
			/// </summary>	
			public override int GetSize() 
			{			 
   		        // Sums the three member sizes; if a PFloat reports 4 bytes, the result is 4 + 4 +
   		        // 4 = 12.
   		        int _size = 0;
                _size += x.GetSize();
                _size += y.GetSize();
                _size += z.GetSize();
				return _size;
			} 
			
			public override void Assign( PrimitiveType rhs ) 
			{
				// A null or non-PackVector3 rhs leaves t null and makes the next line throw
				// NullReferenceException.
				PackVector3 t = rhs as PackVector3;
                this.x.Assign(t.x);
                this.y.Assign(t.y);
                this.z.Assign(t.z);
			} 
		};
		
        /// <summary>
        /// Custom Type
        /// </summary>	
        public class PackDamage : PrimitiveType
        { 
            public PackDamage(){ }
		    /// <summary>
		    /// Thirteen members; ToBytes, ToType, GetSize and Assign each list them in the same
		    /// order, so a member added to or moved in one method must be changed in all four.
		    /// </summary>
		    public PLong toUserID = new PLong (); 
		    public PLong targetID = new PLong (); 
		    public PackVector3 position = new PackVector3 (); 
		    /// <summary>
		    /// The angle is a float here, while the shoot messages carry their angle as an int.
		    /// </summary>
		    public PFloat angle = new PFloat (); 
		    public PBool isUser = new PBool (); 
		    public PByte state = new PByte (); 
		    public PFloat currentHp = new PFloat (); 
		    public PFloat maxHp = new PFloat (); 
		    public PInteger monsterType = new PInteger (); 
		    /// <summary>
		    /// This member is an int, while the shoot messages carry exhausting_hp as a float.
		    /// </summary>
		    public PInteger exhaustingHp = new PInteger (); 
		    public PFloat turret_angle = new PFloat (); 
		    public PFloat target_vec_length = new PFloat (); 
		    public PInteger bullet_type = new PInteger (); 

		    /// <summary>
		    /// Writes every member in declaration order, each advancing pos; position writes its
		    /// three floats inline at its slot.
		    /// </summary>
		    public override void ToBytes(byte[] buff, ref int pos)
		    {
                this.toUserID.ToBytes(buff, ref pos);
                this.targetID.ToBytes(buff, ref pos);
                this.position.ToBytes(buff, ref pos); 
                this.angle.ToBytes(buff, ref pos);
                this.isUser.ToBytes(buff, ref pos);
                this.state.ToBytes(buff, ref pos);
                this.currentHp.ToBytes(buff, ref pos);
                this.maxHp.ToBytes(buff, ref pos);
                this.monsterType.ToBytes(buff, ref pos);
                this.exhaustingHp.ToBytes(buff, ref pos);
                this.turret_angle.ToBytes(buff, ref pos);
                this.target_vec_length.ToBytes(buff, ref pos);
                this.bullet_type.ToBytes(buff, ref pos);
			}

		    /// <summary>
		    /// Reads members in exactly the ToBytes order so each value lands in the member it was
		    /// written from.
		    /// </summary>
		    public override void ToType(byte[] buff, ref int pos)
		    {
                 this.toUserID.ToType(buff, ref pos); 
                 this.targetID.ToType(buff, ref pos); 
                 this.position.ToType(buff, ref pos); 
                 this.angle.ToType(buff, ref pos); 
                 this.isUser.ToType(buff, ref pos); 
                 this.state.ToType(buff, ref pos); 
                 this.currentHp.ToType(buff, ref pos); 
                 this.maxHp.ToType(buff, ref pos);
                 this.monsterType.ToType(buff, ref pos); 
                 this.exhaustingHp.ToType(buff, ref pos); 
                 this.turret_angle.ToType(buff, ref pos); 
                 this.target_vec_length.ToType(buff, ref pos); 
                 this.bullet_type.ToType(buff, ref pos); 
		    }

		    /// <summary>
		    /// Get Custom Type Size
		    /// </summary>	
		    public override int GetSize() 
		    {			 
   		        // The total is the sum of all thirteen members' sizes, including the nested
   		        // vector's own sum.
   		        int _size = 0;
                _size += this.toUserID.GetSize();
                _size += this.targetID.GetSize();
                _size += this.position.GetSize();
                _size += this.angle.GetSize();
                _size += this.isUser.GetSize();
                _size += this.state.GetSize();
                _size += this.currentHp.GetSize();
                _size += this.maxHp.GetSize();
                _size += this.monsterType.GetSize();
                _size += this.exhaustingHp.GetSize();
                _size += this.turret_angle.GetSize();
                _size += this.target_vec_length.GetSize();
                _size += this.bullet_type.GetSize();
                
                return _size;
		    }

		    public override void Assign(PrimitiveType rhs) 
		    {
			    // Copies member by member into this record's existing objects; a null or
			    // other-typed rhs makes t null and the first Assign call throws
			    // NullReferenceException.
			    var t = rhs as PackDamage;
                this.toUserID.Assign(t.toUserID);
                this.targetID.Assign(t.targetID);
                this.position.Assign(t.position);
                this.angle.Assign(t.angle);
                this.isUser.Assign(t.isUser);
                this.state.Assign(t.state);
                this.currentHp.Assign(t.currentHp);
                this.maxHp.Assign(t.maxHp);
                this.monsterType.Assign(t.monsterType);
                this.exhaustingHp.Assign(t.exhaustingHp);
                this.turret_angle.Assign(t.turret_angle);
                this.target_vec_length.Assign(t.target_vec_length);
                this.bullet_type.Assign(t.bullet_type);
            }
        }

        /// <summary>
        /// Server connection request with two strings, two shorts and a byte, in that slot order.
        /// </summary>
        public class GS_PVP_REQ_CONNECTION : PKS_PACKET
        {	 
	        public PString serverName = new PString ();         
	        public PString serverIP = new PString ();         
	        public PShort serverPort = new PShort ();         
	        public PShort limitUser = new PShort ();         
	        public PByte type = new PByte ();    

		    public GS_PVP_REQ_CONNECTION():
			    base( (int) SUP.GS_PVP, (int) SUB.GS_PVP_REQ_CONNECTION, 5) 
				{
                    int i = 0;
				    fields[ i++ ] = serverName;
				    fields[ i++ ] = serverIP;
				    fields[ i++ ] = serverPort;
				    fields[ i++ ] = limitUser;
				    fields[ i++ ] = type; 
			    } 
		}

        public class PVP_GS_RES_CONNECTION : PKS_PACKET
        {	 
		    public PVP_GS_RES_CONNECTION():
			    base( (int) SUP.PVP_GS, (int) SUB.PVP_GS_RES_CONNECTION, 0) 
				{
			    } 
		}

        public class GS_PVP_KEEP_ALIVE : PKS_PACKET
        {	 
		    public GS_PVP_KEEP_ALIVE():
			    base( (int) SUP.GS_PVP, (int) SUB.GS_PVP_KEEP_ALIVE, 0) 
				{
			    } 
		}

        public class PVP_GS_KEEP_ALIVE : PKS_PACKET
        {	 
		    public PVP_GS_KEEP_ALIVE():
			    base( (int) SUP.PVP_GS, (int) SUB.PVP_GS_KEEP_ALIVE, 0) 
				{
			    } 
		}

        public class GS_PVP_CREATE_ROOM : PKS_PACKET
        {	 
	        public PInteger enterCode = new PInteger ();         
	        public PByte retryCount = new PByte ();         
	        public PByte mapID = new PByte ();         
	        public PShort vs_time = new PShort ();         
	        public PLong battleID = new PLong ();         
	        /// <summary>
	        /// This member's type is declared in the GameServer namespace, so its serialized layout
	        /// is defined outside this file.
	        /// </summary>
	        public GameServer.CGamePacket.PackPVPUser pvpUser = new GameServer.CGamePacket.PackPVPUser (); 

		    public GS_PVP_CREATE_ROOM():
			    base( (int) SUP.GS_PVP, (int) SUB.GS_PVP_CREATE_ROOM, 6) 
				{
                    int i = 0;
				    fields[ i++ ] = enterCode;
				    fields[ i++ ] = retryCount;
				    fields[ i++ ] = mapID;
				    fields[ i++ ] = vs_time;
				    fields[ i++ ] = battleID;
				    fields[ i++ ] = pvpUser; 
			    } 
		}

        public class PVP_GS_CREATE_ROOM : PKS_PACKET
        {	 
	        /// <summary>
	        /// The create-room reply carries a long user id, a long battle id and a bool result, in
	        /// that order.
	        /// </summary>
	        public PLong targetUserId = new PLong ();         
	        public PLong battleID = new PLong ();         
	        public PBool result = new PBool ();    

		    public PVP_GS_CREATE_ROOM():
			    base( (int) SUP.PVP_GS, (int) SUB.PVP_GS_CREATE_ROOM, 3) 
				{
                    int i = 0;
				    fields[ i++ ] = targetUserId;
				    fields[ i++ ] = battleID;
				    fields[ i++ ] = result; 
			    } 
		}

        public class PVP_GS_PVP_USER_LIST : PKS_PACKET
        {	 
	        public PLong targetUserId = new PLong ();         
	        public PByte idx = new PByte ();         
	        /// <summary>
	        /// A list of the GameServer user type, stored as the third field after the target id
	        /// and a byte.
	        /// </summary>
	        public PArray<GameServer.CGamePacket.PackPVPUser> users = new PArray<GameServer.CGamePacket.PackPVPUser>();    

		    public PVP_GS_PVP_USER_LIST():
			    base( (int) SUP.PVP_GS, (int) SUB.PVP_GS_PVP_USER_LIST, 3) 
				{
                    int i = 0;
				    fields[ i++ ] = targetUserId;
				    fields[ i++ ] = idx;
				    fields[ i++ ] = users; 
			    } 
		}

        public class GS_PVP_PVP_USER_LOG_OUT : PKS_PACKET
        {	 
	        /// <summary>
	        /// Single-field logout message carrying a long user id.
	        /// </summary>
	        public PLong targetUserId = new PLong ();    

		    public GS_PVP_PVP_USER_LOG_OUT():
			    base( (int) SUP.GS_PVP, (int) SUB.GS_PVP_PVP_USER_LOG_OUT, 1) 
				{
                    int i = 0;
				    fields[ i++ ] = targetUserId; 
			    } 
		}

        public class PVP_GS_PVP_USER_LOG_OUT : PKS_PACKET
        {	 
	        public PLong userID = new PLong ();         
	        /// <summary>
	        /// The logout reply pairs a long userID with a bool.
	        /// </summary>
	        public PBool type = new PBool ();    

		    public PVP_GS_PVP_USER_LOG_OUT():
			    base( (int) SUP.PVP_GS, (int) SUB.PVP_GS_PVP_USER_LOG_OUT, 2) 
				{
                    int i = 0;
				    fields[ i++ ] = userID;
				    fields[ i++ ] = type; 
			    } 
		}

		/// <summary>
		/// Creates an empty client-to-PVP message for a sub id; only the twelve client request ids
		/// from 0 to 22 get an instance.
		/// </summary>
		private object GetPacketC_PVP(SUB sub)
		{
			switch ( sub )
			{
				case SUB.C_PVP_REQ_LOGIN:
					return new C_PVP_REQ_LOGIN();
				case SUB.C_PVP_KEEP_ALIVE:
					return new C_PVP_KEEP_ALIVE();
				case SUB.C_PVP_COMPLETE_LOADING:
					return new C_PVP_COMPLETE_LOADING();
				case SUB.C_PVP_GAME_COMPLETE_LOADING:
					return new C_PVP_GAME_COMPLETE_LOADING();
				case SUB.C_PVP_SYNK_START_DEFENSE:
					return new C_PVP_SYNK_START_DEFENSE();
				case SUB.C_PVP_SYNK_START_ATTACK:
					return new C_PVP_SYNK_START_ATTACK();
				case SUB.C_PVP_SYNK_SKILL_READY:
					return new C_PVP_SYNK_SKILL_READY();
				case SUB.C_PVP_SYNK_ATTACK_READY:
					return new C_PVP_SYNK_ATTACK_READY();
				case SUB.C_PVP_SYNK_ATTACK_SHOOT:
					return new C_PVP_SYNK_ATTACK_SHOOT();
				case SUB.C_PVP_SYNK_DAMAGE:
					return new C_PVP_SYNK_DAMAGE();
				case SUB.C_PVP_SYNK_CREATE_MONSTER:
					return new C_PVP_SYNK_CREATE_MONSTER();
				case SUB.C_PVP_SYNK_REMOVE_UNIT:
					return new C_PVP_SYNK_REMOVE_UNIT();
				// Any id outside this direction, including a valid reply id, returns null.
				default:
					return null;
			}
		}

		/// <summary>
		/// Same pattern for PVP-to-client messages; only the twelve odd reply ids from 1 to 23 get
		/// an instance.
		/// </summary>
		private object GetPacketPVP_C(SUB sub)
		{
			switch ( sub )
			{
				case SUB.PVP_C_RES_LOGIN:
					return new PVP_C_RES_LOGIN();
				case SUB.PVP_C_KEEP_ALIVE:
					return new PVP_C_KEEP_ALIVE();
				case SUB.PVP_C_COMPLETE_LOADING:
					return new PVP_C_COMPLETE_LOADING();
				case SUB.PVP_C_GAME_COMPLETE_LOADING:
					return new PVP_C_GAME_COMPLETE_LOADING();
				case SUB.PVP_C_SYNK_START_DEFENSE:
					return new PVP_C_SYNK_START_DEFENSE();
				case SUB.PVP_C_SYNK_START_ATTACK:
					return new PVP_C_SYNK_START_ATTACK();
				case SUB.PVP_C_SYNK_SKILL_READY:
					return new PVP_C_SYNK_SKILL_READY();
				case SUB.PVP_C_SYNK_ATTACK_READY:
					return new PVP_C_SYNK_ATTACK_READY();
				case SUB.PVP_C_SYNK_ATTACK_SHOOT:
					return new PVP_C_SYNK_ATTACK_SHOOT();
				case SUB.PVP_C_SYNK_DAMAGE:
					return new PVP_C_SYNK_DAMAGE();
				case SUB.PVP_C_SYNK_CREATE_MONSTER:
					return new PVP_C_SYNK_CREATE_MONSTER();
				case SUB.PVP_C_SYNK_REMOVE_UNIT:
					return new PVP_C_SYNK_REMOVE_UNIT();
				default:
					return null;
			}
		}

		/// <summary>
		/// Only four server-to-PVP ids get an instance here: 100, 102, 104 and 108; every other id,
		/// including 106, returns null.
		/// </summary>
		private object GetPacketGS_PVP(SUB sub)
		{
			switch ( sub )
			{
				case SUB.GS_PVP_REQ_CONNECTION:
					return new GS_PVP_REQ_CONNECTION();
				case SUB.GS_PVP_KEEP_ALIVE:
					return new GS_PVP_KEEP_ALIVE();
				case SUB.GS_PVP_CREATE_ROOM:
					return new GS_PVP_CREATE_ROOM();
				case SUB.GS_PVP_PVP_USER_LOG_OUT:
					return new GS_PVP_PVP_USER_LOG_OUT();
				default:
					return null;
			}
		}

		/// <summary>
		/// PVP-to-server factory covering all five odd ids from 101 to 109.
		/// </summary>
		private object GetPacketPVP_GS(SUB sub)
		{
			switch ( sub )
			{
				case SUB.PVP_GS_RES_CONNECTION:
					return new PVP_GS_RES_CONNECTION();
				case SUB.PVP_GS_KEEP_ALIVE:
					return new PVP_GS_KEEP_ALIVE();
				case SUB.PVP_GS_CREATE_ROOM:
					return new PVP_GS_CREATE_ROOM();
				case SUB.PVP_GS_PVP_USER_LIST:
					return new PVP_GS_PVP_USER_LIST();
				case SUB.PVP_GS_PVP_USER_LOG_OUT:
					return new PVP_GS_PVP_USER_LOG_OUT();
				default:
					return null;
			}
		}

		/// <summary>
		/// Receive-side factory: the direction picks a switch and the id picks a class, and the new
		/// instance has default member values until its fields are read in.
		/// </summary>
		public override object GetLastObject(int subType, int _id)
		{
			// Casting an int to an enum never fails in C#, so out-of-range values reach the
			// switches unchanged and end in a default branch.
			SUP app = (SUP)subType;
			SUB id = (SUB)_id;
			switch( app )
			{
				// For example subType 31 with id 17 reaches GetPacketPVP_C and yields a new
				// PVP_C_SYNK_ATTACK_SHOOT, while subType 30 with id 17 reaches GetPacketC_PVP and
				// returns null.
				case SUP.C_PVP:
					return GetPacketC_PVP(id);
				case SUP.PVP_C:
					return GetPacketPVP_C(id);
				case SUP.GS_PVP:
					return GetPacketGS_PVP(id);
				case SUP.PVP_GS:
					return GetPacketPVP_GS(id);
				// An unknown direction returns null without checking the id, so callers must
				// handle a null result.
				default:
					return null;
			}
		}

    }//public class CPVPPacket : Packet
}
