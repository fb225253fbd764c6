using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace PathToOblivion.Tests
{
	// The one real MainGame that the tests share (MonoGame holds one Game at a time). It lives
	// on a thread of its own, where its GL context is current; tests hand it work through Run.
	public class GameFixture : IDisposable
	{
		readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
		readonly Thread thread;
		public MainGame Game;

		public GameFixture()
		{
			// An empty isolated store of the tests' own
			string store = Path.Combine(Path.GetTempPath(), "PathToOblivionTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(store);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", store);
			thread = new Thread(() =>
			{
				foreach (Action action in work.GetConsumingEnumerable())
				{
					action();
				}
			});
			thread.Start();
			Restart();
		}

		public void Run(Action<MainGame> action)
		{
			Exception error = null;
			using (ManualResetEventSlim done = new ManualResetEventSlim())
			{
				work.Add(() =>
				{
					try { action(Game); }
					catch (Exception e) { error = e; }
					done.Set();
				});
				done.Wait();
			}
			if (error != null)
			{
				throw new Exception("On the game's thread: " + error.Message, error);
			}
		}

		public T Get<T>(Func<MainGame, T> read)
		{
			T value = default(T);
			Run(game => value = read(game));
			return value;
		}

		// A new run of the game over the saved files, as after the phone restarts it
		public void Restart()
		{
			Run(old =>
			{
				old?.Dispose();
				MainGame.menuIsOpen = false;
				MainGame.msgBoxOpen = false;
				MainGame.notificationOnly = false;
				MainGame.oldState = new TouchCollection();
				Game = new MainGame();
				Game.RunOneFrame();
			});
		}

		// Clears every saved file, then restarts
		public void ClearSavedData()
		{
			StartWith(null);
		}

		// A new run over a store that holds only this saved file, as after earlier play
		public void StartWith(string file, params byte[] saved)
		{
			Run(game =>
			{
				IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
				foreach (string name in storage.GetFileNames())
				{
					storage.DeleteFile(name);
				}
				if (file != null)
				{
					using (IsolatedStorageFileStream stream = storage.OpenFile(file, FileMode.Create))
					{
						stream.Write(saved, 0, saved.Length);
					}
				}
			});
			Restart();
		}

		public void Frames(int count)
		{
			Run(game =>
			{
				for (int i = 0; i < count; i++)
				{
					game.RunOneFrame();
				}
			});
		}

		// A finger lifted at (x, y): the last frame held one touch there, this one holds none
		public void Tap(float x, float y)
		{
			Run(game =>
			{
				MainGame.oldState = new TouchCollection(new[] { new TouchLocation(1, TouchLocationState.Moved, new Vector2(x, y)) });
				game.RunOneFrame();
			});
		}

		public void Tap(Rectangle area)
		{
			Tap(area.Center.X, area.Center.Y);
		}

		static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic,
			null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

		// A real finger through the TouchPanel, as on the phone: down for one frame or more (a
		// tile is stepped on), lifted the next, and the frame after reads it as a tap
		public void Touch(float x, float y, int heldFrames = 1)
		{
			Run(game =>
			{
				MainGame.oldState = new TouchCollection();
				addEvent.Invoke(null, new object[] { 1, TouchLocationState.Pressed, new Vector2(x, y) });
				for (int frame = 0; frame < heldFrames; frame++)
				{
					game.RunOneFrame();
				}
				addEvent.Invoke(null, new object[] { 1, TouchLocationState.Released, new Vector2(x, y) });
				game.RunOneFrame();
				game.RunOneFrame();
			});
		}

		public void Touch(Rectangle area, int heldFrames = 1)
		{
			Touch(area.Center.X, area.Center.Y, heldFrames);
		}

		// A finger drawn along y from one x to another, through the TouchPanel
		public void Swipe(float fromX, float toX, float y)
		{
			Run(game =>
			{
				MainGame.oldState = new TouchCollection();
				foreach ((TouchLocationState state, float x) in new[] { (TouchLocationState.Pressed, fromX), (TouchLocationState.Moved, toX), (TouchLocationState.Released, toX) })
				{
					addEvent.Invoke(null, new object[] { 1, state, new Vector2(x, y) });
					game.RunOneFrame();
				}
				game.RunOneFrame();
			});
		}

		public byte[] SavedFile(string name)
		{
			return Get(game =>
			{
				IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
				if (!storage.FileExists(name))
				{
					return null;
				}
				using (IsolatedStorageFileStream stream = storage.OpenFile(name, FileMode.Open))
				using (MemoryStream copy = new MemoryStream())
				{
					stream.CopyTo(copy);
					return copy.ToArray();
				}
			});
		}

		public void Dispose()
		{
			Run(game => game.Dispose());
			work.CompleteAdding();
			thread.Join();
		}
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture> { }
}
