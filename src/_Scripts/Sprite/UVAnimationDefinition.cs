/*
 * Describes one frame animation: per-frame texture data in parallel arrays, the absolute end time
 * of each frame, and a speed that scales those times into Duration. GetFrameIndex maps a
 * normalized 0..1 flow to the frame whose time window contains it.
 */
using UnityEngine;

[System.Serializable]
public class UVAnimDef {

	public string
		Name = "Animation";

	public string[]
		// Path and texture name
		_TextureGUID,
		_TexturePath;

	public Rect[]
		_TextureCoord;

	public Vector2[]
		_TextureSize,
		_TextureOffset;

	public float
		_Speed = 1f;

	// Absolute frame end times
	public float[]
		_FrameEndTime;

	public int
		_MaxPlayCount = 1;

	public AnimationEndAct
		_EndAction;

	public bool _PingPong;
	public GalvelioEaseMode _EaseMode;

	public float Speed{ get{ return _Speed; } set{ _Speed = value; } }
	/// <summary>
	/// Example: on a 2 s animation, setting Duration to 0.5 sets Speed to 4.
	/// </summary>
	public float Duration{ get{ return AbsoluteDuration / Speed; } set{ _Speed = AbsoluteDuration / value; } }
	public int FramesCount{ get{ return _TextureGUID == null ? 0 : _TextureGUID.Length; } }
	/// <summary>
	/// The last end time is found through FramesCount, which counts _TextureGUID, so the two arrays
	/// are expected to have the same length.
	/// </summary>
	public float AbsoluteDuration{ get{ return _FrameEndTime == null || _FrameEndTime.Length == 0 ? 0 : _FrameEndTime[ FramesCount - 1 ]; } }

	/// <summary>
	/// Gets the frame index.
	/// </summary>
	/// <returns>The frame index.</returns>
	/// <param name="flow">Flow.</param>
	public int GetFrameIndex(float flow){
		// Example: end times [0.1, 0.3, 0.6] and flow 0.5 give track 0.3, which is frame 2 because
		// the window is [0.3, 0.6). Flow 1 gives 0.6, matches no window and falls to the last
		// frame.
		float _track = flow * AbsoluteDuration;
		if (_track < _FrameEndTime[0])
			return 0;

		for (int i = 1; i < _FrameEndTime.Length; i++)
			if (_track >= _FrameEndTime[ i - 1 ] && _track < _FrameEndTime[ i ])
				return i;
		
		return _FrameEndTime.Length - 1;
	}
}
