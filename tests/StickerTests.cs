/*
 * Checks Sticker.CopyFrom on two fresh ScriptableObject instances.
 */
using System.Collections.Generic;
using Daltara.Stickers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 25: a sticker copies another sticker's settings, under the index it is given.</summary>
	public class StickerTests
	{
		[Fact]
		public void CopyFromTakesTheOtherStickersSettingsAndTheGivenIndex()
		{
			Sticker source = ScriptableObject.CreateInstance<Sticker>();
			source.Name = "wave";
			source.Fps = 24;
			source.Repetitions = 3;
			source.Index = 7;
			source.Sequence = true;
			source.Frames = new List<Texture2D> { new Texture2D(2, 2), new Texture2D(2, 2) };

			Sticker copy = ScriptableObject.CreateInstance<Sticker>();
			// The source's Index is 7; the 2 passed here is what the copy gets.
			copy.CopyFrom(source, 2);

			Assert.Equal("wave", copy.Name);
			// The Unity object name is set from Name as well.
			Assert.Equal("wave", copy.name);
			Assert.Equal(24, copy.Fps);
			Assert.Equal(3, copy.Repetitions);
			Assert.Equal(2, copy.Index);
			Assert.True(copy.Sequence);
			// The Frames list is shared, not copied, so a change to one sticker's list shows in
			// the other.
			Assert.Same(source.Frames, copy.Frames);
		}
	}
}
