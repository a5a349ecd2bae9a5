// Stand-in for the game's REST server: the lobby's banners, the popup events they open, and their blank thumbnails.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace GameServer
{
	public partial class Api
	{
		// The banners (pkid, order, BannerType, path, title): orders 0 and 1 fill the lobby's two fixed slots, the rest
		// its moving row. The paths are the forms BannerManager splits: <scene>/<frame> for a screen (Mail opens the
		// mail), IAP/<popup event>, Attendance/<background>, Advertise/<image>, the event item's <kind>/<current>/<max>
		// (filled per user), and a web page.
		private static readonly object[][] Banners =
		{
			new object[] { 1, 0, 3, "Shop/Shop", "Shop" },
			new object[] { 2, 1, 6, "Attendance/attendance_bg", "Attendance" },
			new object[] { 3, 2, 4, "IAP/1", "Crystal Pack" },
			new object[] { 4, 3, 5, "Event/welcome/login/{0}/{1}", "Welcome Gift" },
			new object[] { 5, 4, 3, "Mail/Lobby", "Mailbox" },
			new object[] { 6, 5, 7, "Advertise/advertise_new_hero", "New Hero" },
			new object[] { 7, 6, 1, "{2}/notice", "Notice" },
		};
		// The event item banner's goal (login days) and its gift (resType, resValue), sent to the mailbox.
		private const int WelcomeBanner = 4;
		private const int WelcomeDays = 1;
		private static readonly int[] WelcomeGift = { 1, 100 };

		private void RegisterBanners()
		{
			On("banner/checkEvent/t/", c => new { banner = Banner(c.User, c.Self, BannerRow(c.I(0))), status = true, result = c.User.BannerRewards.Contains(c.I(0)) ? (int)BannerFail.ReceivedEventItem : 0 });
			On("banner/getReward/t/", c =>
			{
				if ((int)BannerRow(c.I(0))[2] != 5)
					throw new Refused(NotAllowed, "banner " + c.I(0) + " gives nothing");
				if (c.User.BannerRewards.Contains(c.I(0)))
					return new { status = false, type = (int)BannerFail.ReceivedEventItem, value = string.Empty };
				if (c.User.AttendanceDays < WelcomeDays)
					return new { status = false, type = (int)BannerFail.InvalidEvent, value = string.Empty };
				c.User.BannerRewards.Add(c.I(0));
				AddMail(c.User, "event", (string)BannerRow(c.I(0))[4], "Event gift", WelcomeGift[0], WelcomeGift[1]);
				return new { status = true, type = 0, value = string.Empty };
			});
		}

		// BannerFailType's values, which the game reads from result and type.
		private enum BannerFail { ReceivedEventItem = 86, InvalidEvent = 87 }

		private static object[] BannerRow(int pkid)
		{
			return Banners.FirstOrDefault(b => (int)b[0] == pkid) ?? throw new Refused(NotFound, "no banner " + pkid);
		}

		// A banner as the game's ServerBanner reads it, its thumbnail on this server.
		private static object Banner(User u, string self, object[] b)
		{
			return new
			{
				pkid = (int)b[0], order = (int)b[1], type = (int)b[2], title = (string)b[4], status = 1,
				path = string.Format((string)b[3], Math.Min(u.AttendanceDays, WelcomeDays), WelcomeDays, self),
				thumbnail = self + "/banners/" + (int)b[0] + ".png",
				startDate = Date(DateTime.Today.AddDays(-1)), endDate = Date(DateTime.Today.AddDays(30))
			};
		}

		private static object[] BannerList(User u, string self)
		{
			return Banners.Select(b => Banner(u, self, b)).ToArray();
		}

		// The popup events: the IAP banner's product offer, and the event item banner's gift (Desc names the banner;
		// the first price is -1 once the gift is received, else 1).
		private object[] PopupEvents(User u)
		{
			return new object[]
			{
				new { Index = 1, PurchaseId = new[] { (string)_tables.Rows("IAP")[0][1] }, PurchasePrice = new[] { 0.99f }, Path = "event_crystal_pack", Desc = 0, DisplayType = 1, EventType = 0 },
				new { Index = 2, PurchaseId = new string[0], PurchasePrice = new[] { u.BannerRewards.Contains(WelcomeBanner) ? -1f : 1f }, Path = "event_welcome_gift", Desc = WelcomeBanner, DisplayType = 3, EventType = 0 },
			};
		}

		public static string[] BannerTitles()
		{
			return Banners.Select(b => (string)b[4]).ToArray();
		}

		// A blank PNG of the size the banner's slot crops: 360 wide, 70 high for the fixed slots, 120 for the moving row.
		public static byte[] BannerImage(int pkid)
		{
			object[] banner = Banners.FirstOrDefault(b => (int)b[0] == pkid);
			if (banner == null)
				return null;
			int width = 360, height = (int)banner[1] < 2 ? 70 : 120;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			// 8-bit RGBA.
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				zlib.Write(new byte[height * (1 + width * 4)]);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] chunk = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in chunk)
			{
				crc ^= b;
				for (int k = 0; k < 8; ++k)
					crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			png.Write(BigEndian(data.Length));
			png.Write(chunk);
			png.Write(BigEndian((int)~crc));
		}

		private static byte[] BigEndian(int value)
		{
			return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}
	}
}
