/*
 * Each test builds a new MemCardSystem with one or two registered savables. It runs Save or Load
 * as a coroutine for ten frames, then checks the savable's data and how many loads it received.
 * The constructor and Dispose both empty the save folder, so no test sees another test's file.
 */
using System;
using System.IO;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

namespace Game.Tests.CORE
{
	/// <summary>
	/// Saves through MemCardSystem and the PC save files (in the tests' user folder, emptied
	/// before and after); the booted game's MemCardSystem is set aside meanwhile and put back.
	/// </summary>
	[Collection("CORE")]
	public class MemCardTests : IDisposable
	{
		class Savable : IMemCardSavable
		{
			/// <summary>
			/// ResetSaveData restores "default", so a "default" found after Load means the savable
			/// was reset rather than loaded.
			/// </summary>
			public string data = "default";
			/// <summary>
			/// Counts NotifyLoad calls, which separates a real load from a reset.
			/// </summary>
			public int loads;
			public void ResetSaveData() { data = "default"; }
			public object GetSaveData() { return data; }
			public bool NotifyLoad(object d) { data = (string)d; loads++; return true; }
		}

		readonly MemCardSystem m_booted;
		readonly string m_dir = AppManager.GetApplicationUserDirectoryPath() + "/SaveData";

		public MemCardTests()
		{
			BootTests.Boot();
			if (Directory.Exists(m_dir))
				Directory.Delete(m_dir, true);
			m_booted = Slot<MemCardSystem>.Take();
		}

		public void Dispose()
		{
			Slot<MemCardSystem>.Put(m_booted);
			if (Directory.Exists(m_dir))
				Directory.Delete(m_dir, true);
		}

		static Savable fresh_system(int version)
		{
			// Drops the system made earlier in the same test, so the next Save or Load starts from
			// a new instance.
			MemCardSystem.Instance?.Destroy();
			new MemCardSystem();
			var s = new Savable();
			MemCardSystem.RegisterSavable("CORE savable", version, 0, s);
			return s;
		}

		static void run(Coroutine crt)
		{
			Assert.NotNull(crt);
			// NotNull confirms that Save or Load actually started a coroutine; ten frames are
			// given for it to finish.
			EngineLoop.Step(10);
		}

		[Fact]
		public void SaveIsWrittenAndReadBack()
		{
			Savable s = fresh_system(1);
			s.data = "saved";
			run(MemCardSystem.Save());
			Assert.True(File.Exists(m_dir + "/savedata.dat"));

			s.data = "changed";
			run(MemCardSystem.Load());
			Assert.Equal("saved", s.data);
			Assert.Equal(1, s.loads);
		}

		[Fact]
		public void MissingSaveLeavesDefaults()
		{
			Savable s = fresh_system(1);
			// With no save file, Load is expected to reset the savable to "default" without
			// calling NotifyLoad.
			s.data = "changed";
			run(MemCardSystem.Load());
			Assert.Equal("default", s.data);
			Assert.Equal(0, s.loads);
		}

		[Fact]
		public void SaveIsLoadedAfterAnUpdateAddsASavable()
		{
			Savable s = fresh_system(1);
			s.data = "saved";
			run(MemCardSystem.Save());

			// A new system registers the saved name plus one new name, as an update would. The
			// saved data must still load, and the new savable keeps its default.
			s = fresh_system(1);
			var added = new Savable();
			MemCardSystem.RegisterSavable("CORE added savable", 1, 0, added);
			run(MemCardSystem.Load());
			Assert.Equal("saved", s.data);
			Assert.Equal("default", added.data);
		}

		[Fact]
		public void SaveOfAnotherVersionIsNotLoaded()
		{
			Savable old = fresh_system(1);
			old.data = "old";
			run(MemCardSystem.Save());

			// The savable is registered at version 2 while the file holds version 1, so the load
			// is expected to be refused and the savable reset.
			Savable s = fresh_system(2);
			s.data = "changed";
			run(MemCardSystem.Load());
			Assert.Equal("default", s.data);
			Assert.Equal(0, s.loads);
		}
	}
}
