using System.Reflection;
using UnityEngine;
using Xunit;

public class SynStateTests : GameTest
{
	class Chain : SynState
	{
		public readonly List<string> Finished = new List<string>();
		public Chain(MonoBehaviour runner) : base(runner) { }
		public void Fail(string error) { m_error = error; }
		protected override void onSynFinish(string id) { Finished.Add(id); }
	}

	class Runner : MonoBehaviour { }

	[Fact]
	public void OpsRunOneAfterAnotherAcrossFramesAndWaitForMoveNext()
	{
		var chain = new Chain(new GameObject("runner").AddComponent<Runner>());
		var log = new List<string>();
		chain.addOp(() => log.Add("a"), () => { log.Add("b"); chain.moveNext(); });
		chain.beginSyn("sync");
		Engine.Frame(0.1f);
		Assert.Equal(new[] { "a" }, log);
		Run(1);
		Assert.Equal(new[] { "a" }, log);
		Assert.Empty(chain.Finished);

		chain.moveNext();
		Run(0.3f);
		Assert.Equal(new[] { "a", "b" }, log);
		Assert.Equal(new[] { "sync" }, chain.Finished);
	}

	[Fact]
	public void AnErrorBreaksOffTheChainAndStillCallsOnSynFinish()
	{
		var chain = new Chain(new GameObject("runner").AddComponent<Runner>());
		var log = new List<string>();
		chain.addOp(() => { log.Add("a"); chain.Fail("err"); chain.moveNext(); }, () => { log.Add("b"); chain.moveNext(); });
		chain.beginSyn("sync");
		Run(0.5f);
		Assert.Equal(new[] { "a" }, log);
		Assert.Equal(new[] { "sync" }, chain.Finished);
		Assert.True(chain.IsError);
	}

	[Fact]
	public void AntiCheatFallsBackToDefaultPlusOffsetWhenTampered()
	{
		var value = new AntiCheat(10, 5) { RealValue = 300 };
		Assert.Equal(300, value.RealValue);
		var copy = new AntiCheat(0);
		copy.fromArrayList(value.toList());
		Assert.Equal(300, copy.RealValue);

		typeof(AntiCheat).GetField("m_value", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(value, 9999);
		Assert.Equal(15, value.RealValue);
	}
}
