using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RequestHashTests
	{
		[Fact]
		public void SignsWithTheKeyCutFromTheAssetAndThrowsWithoutIt()
		{
			TestEngine.Setup();
			Assert.ThrowsAny<Exception>(() => RequestHash.Generate("http://host/api", null, "1"));

			// 64 characters whose last two hex digits give the key's start: 0x3A = 58, so the
			// 32-character key wraps round to the start.
			string source = new string('k', 58) + "abcd3A";
			EngineHost.RegisterResource("RequestHashKey", new TextAsset(source));
			string key = source.Substring(58) + source.Substring(0, 26);

			Assert.Equal(RequestHash.Md5Sum("http://host/api 1 " + key), RequestHash.Generate("http://host/api", null, "1"));
		}
	}
}
