/*
 * Checks the wire format of the Protocol messages. Every concrete subclass found by reflection is
 * filled by Fill, written the way the game writes a message (the type id as an int, then
 * Serialize), and read back by the class whose id matches. Dump turns both into text with members
 * sorted by name, so equal text means every wire field survived. Other tests pin exact bytes, the
 * stop after an error retcode, non-ASCII text and truncated input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Protocols;
using Protocols.Util;
using Xunit;

namespace Tests
{
	public class ProtocolTests
	{
		/// <summary>
		/// Abstract subclasses are skipped because Activator cannot create them.
		/// </summary>
		static readonly Type[] messageTypes = typeof(Protocol).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(Protocol)) && !t.IsAbstract).ToArray();

		// Gives every wire field of a message a distinct value (retcode 0, so replies read in full).
		static object Fill(object message, ref int seed)
		{
			foreach (MemberInfo member in WireMembers(message.GetType()))
			{
				Type type = MemberType(member);
				// seed goes up for every member, nested Rank members included through ref, so
				// values change from field to field; seed 3 gives a short 900 and an int 210000.
				seed++;
				// The multipliers push int values past 16 bits and long values past 32 bits
				// (5,000,000,000 is above int's maximum), so a field written with too narrow a
				// type fails the comparison; a member type without a case here throws with its
				// name.
				object value = member.Name == "retcode" ? (object)(short)0
					: type == typeof(byte) ? (byte)seed : type == typeof(short) ? (short)(seed * 300)
					: type == typeof(int) ? seed * 70000 : type == typeof(long) ? seed * 5000000000L
					: type == typeof(float) ? seed + 0.25f : type == typeof(double) ? seed + 0.125
					: type == typeof(string) ? "s" + seed : type == typeof(byte[]) ? new byte[] { (byte)seed, 0, 255 }
					: type == typeof(Rank) ? Fill(new Rank(), ref seed)
					: type == typeof(List<Rank>) ? new List<Rank> { (Rank)Fill(new Rank(), ref seed), (Rank)Fill(new Rank(), ref seed) }
					: type == typeof(List<Gift>) ? (object)new List<Gift> { new Gift { id = seed, count = 5 }, new Gift { id = seed + 1, count = 150 } }
					: throw new InvalidOperationException(type.Name);
				SetValue(member, message, value);
			}
			return message;
		}

		// A message's fields as text, nested messages and lists included.
		static string Dump(object value)
		{
			// A string is an IEnumerable of char, so it is excluded here and printed as text.
			if (value is IEnumerable && !(value is string))
			{
				return "[" + string.Join(",", ((IEnumerable)value).Cast<object>().Select(Dump)) + "]";
			}
			if (value is Protocol || value is Gift)
			{
				return "{" + string.Join(",", WireMembers(value.GetType()).Select(m => m.Name + "=" + Dump(GetValue(m, value)))) + "}";
			}
			// The invariant culture keeps 1.25 from printing as 1,25 on machines that use a comma
			// as the decimal separator.
			return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Sorting by name gives Fill and Dump the same order; type is left out because it is the
		/// id written before Serialize, not a field of the body.
		/// </summary>
		static IEnumerable<MemberInfo> WireMembers(Type type)
		{
			return type.GetMembers(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => (m is FieldInfo || m is PropertyInfo) && m.Name != "type").OrderBy(m => m.Name);
		}

		static Type MemberType(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }
		static object GetValue(MemberInfo m, object o) { return m is FieldInfo ? ((FieldInfo)m).GetValue(o) : ((PropertyInfo)m).GetValue(o, null); }
		static void SetValue(MemberInfo m, object o, object v) { if (m is FieldInfo) ((FieldInfo)m).SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v, null); }

		[Fact]
		public void EveryMessageWrittenAsTheGameDoesIsReadBackByTheClassOfItsType()
		{
			// ToDictionary throws on a repeated key, so two classes with the same id fail here;
			// the count check catches reflection finding too few classes.
			Dictionary<int, Type> byType = messageTypes.ToDictionary(t => ((Protocol)Activator.CreateInstance(t)).type);
			Assert.True(byType.Count >= 27);
			int seed = 0;
			foreach (Type t in messageTypes)
			{
				Protocol sent = (Protocol)Fill(Activator.CreateInstance(t), ref seed);
				BinaryOutputStream output = new BinaryOutputStream();
				output.WriteInt(sent.type);
				sent.Serialize(output);
				BinaryInputStream input = new BinaryInputStream(output.ToBytes());
				Protocol received = (Protocol)Activator.CreateInstance(byType[input.ReadInt()]);
				received.Deserialize(input);
				Assert.Equal(t, received.GetType());
				Assert.Equal(Dump(sent), Dump(received));
				// One more byte must lie past the end: Deserialize read exactly what Serialize
				// wrote.
				Assert.Throws<System.IO.EndOfStreamException>(() => input.ReadByte());
			}
		}

		[Fact]
		public void ReplyWithGiftListAndNestedRankReadsBack()
		{
			ActivityCodeVerifyRe gifts = new ActivityCodeVerifyRe { listGift = new List<Gift> { new Gift { id = 3, count = 2 }, new Gift { id = 7, count = 100 } } };
			ActivityCodeVerifyRe giftsRead = new ActivityCodeVerifyRe();
			giftsRead.Deserialize(new BinaryInputStream(gifts.Serialize(new BinaryOutputStream()).ToBytes()));
			Assert.Equal(new[] { 3, 7 }, giftsRead.listGift.Select(g => g.id));
			Assert.Equal(new[] { 2, 100 }, giftsRead.listGift.Select(g => g.Count()));

			GetRankRe ranks = new GetRankRe { retcode = 0, mode = 2, selfRank = new Rank { userName = "me", score = 9.5, rank = 4 },
				topRankList = new List<Rank> { new Rank { os = 1, userName = "top", score = 99, rank = 1 } } };
			GetRankRe ranksRead = new GetRankRe();
			ranksRead.Deserialize(new BinaryInputStream(ranks.Serialize(new BinaryOutputStream()).ToBytes()));
			Assert.Equal(Dump(ranks), Dump(ranksRead));
			Assert.Equal("me", ranksRead.selfRank.userName);
			Assert.Equal("top", ranksRead.topRankList[0].userName);
		}

		[Fact]
		public void BytesOfAMessageArePinned()
		{
			BinaryOutputStream output = new BinaryOutputStream();
			Challenge challenge = new Challenge { userId = 0x0102030405060708L, token = "aé" };
			output.WriteInt(challenge.type);
			challenge.Serialize(output);
			// Layout: the int type id, then userId in big-endian byte order, then the token as a
			// two-byte length followed by its UTF-8 bytes; "aé" is two characters but three bytes,
			// so the length counts bytes.
			byte[] expected = { 0, 0, 0x03, 0xE8, 1, 2, 3, 4, 5, 6, 7, 8, 0, 3, (byte)'a', 0xC3, 0xA9 };
			Assert.Equal(expected, output.ToBytes());

			CreateOrder order = new CreateOrder { userId = 1, commodityId = 2, totalFee = 1.5f, platform = 3 };
			byte[] orderBytes = order.Serialize(new BinaryOutputStream()).ToBytes();
			// 1.5f as a big-endian IEEE 754 single is 3F C0 00 00.
			Assert.Equal(new byte[] { 0x3F, 0xC0, 0, 0 }, orderBytes.Skip(12).Take(4));

			GetRoleRe role = new GetRoleRe { retcode = -2, roleData = new byte[] { 9 } };
			// A retcode of -2 as a big-endian short is FF FE; the byte array carries a four-byte
			// length before its single byte, unlike the two-byte length of a string.
			Assert.Equal(new byte[] { 0xFF, 0xFE, 0, 0, 0, 1, 9 }, role.Serialize(new BinaryOutputStream()).ToBytes());
		}

		[Fact]
		public void ReplyWithErrorRetcodeStopsAfterIt()
		{
			byte[] onlyRetcode = { 0, 13 };
			ActivityCodeVerifyRe verify = new ActivityCodeVerifyRe();
			verify.Deserialize(new BinaryInputStream(onlyRetcode));
			Assert.Equal(13, verify.retcode);
			// A nonzero retcode ends reading, so later fields stay null; reading on would run past
			// the two bytes and throw.
			Assert.Null(verify.listGift);

			GetRankRe rank = new GetRankRe();
			rank.Deserialize(new BinaryInputStream(onlyRetcode));
			Assert.Null(rank.topRankList);

			SaveRoleRe save = new SaveRoleRe();
			save.Deserialize(new BinaryInputStream(onlyRetcode));
			Assert.Null(save.userName);
			Assert.Equal(2001, save.type);
		}

		[Fact]
		public void NonAsciiTextAndTruncatedInput()
		{
			SaveRole role = new SaveRole { userName = "跑酷王者 ✓", score = 12345.5 };
			SaveRole read = new SaveRole();
			read.Deserialize(new BinaryInputStream(role.Serialize(new BinaryOutputStream()).ToBytes()));
			Assert.Equal("跑酷王者 ✓", read.userName);
			Assert.Equal(12345.5, read.score);

			// The length prefix says five bytes but only one follows, so reading throws rather
			// than returning a short string.
			Assert.Throws<System.IO.EndOfStreamException>(() => new DefaultLogin().Deserialize(new BinaryInputStream(new byte[] { 0, 5, (byte)'a' })));
		}
	}
}
