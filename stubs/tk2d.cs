// Stand-in for 2D Toolkit (tk2d): sprites, sliced and animated sprites and text meshes as components that hold their
// values. The art (sprite collections, animation libraries, fonts) is missing: each sprite or clip name asked for gets
// a stable id for the whole run, and the id gives the name back. Nothing is drawn or animated.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	static List<string> spriteNames = new List<string>();

	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int spriteId;

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0) { id = spriteNames.Count; spriteNames.Add(name); }
		return id;
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = spriteId >= 0 && spriteId < spriteNames.Count ? spriteNames[spriteId] : "";
		return def;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

	public string name;
	public float fps = 30;
	public WrapMode wrapMode = WrapMode.Loop;
}

// as in tk2d 1.x, an animated sprite is a tk2dSprite
public class tk2dAnimatedSprite : tk2dSprite
{
	static List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

	public int clipId;
	public float ClipFps;
	public bool isPlaying;

	public int GetClipIdByName(string name)
	{
		int id = clips.FindIndex(c => c.name == name);
		if (id < 0) { id = clips.Count; clips.Add(new tk2dSpriteAnimationClip { name = name }); }
		return id;
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get
		{
			while (clips.Count <= clipId) clips.Add(new tk2dSpriteAnimationClip());
			return clips[clipId];
		}
	}

	public void Play() { isPlaying = true; }
	public void Play(int id) { clipId = id; isPlaying = true; }
	public void PlayFromFrame(int frame) { isPlaying = true; }
	public void SetFrame(int frame) { }
	public void Stop() { isPlaying = false; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public int maxChars = 16;
	public float Spacing, LineSpacing;
	// the text as last committed (what the mesh would show)
	public string committedText;

	public void Commit() { committedText = text; }
}
