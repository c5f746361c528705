/*
 * Keeps one shared set of animation export options with fixed starting values: image width 0,
 * frame delay 250, multiplicity 1, looping on, pause time 1 and the automatic GIF save type.
 * Callers change them through Instance, and every later reader sees the change.
 */
using Alviria.Revit.Imaging;
using System.Runtime.InteropServices;
using System;

namespace Alviria.Revit.Ixnotec
{
	internal class AnimationCfg
	{
		private int _imageWidth;
		private int _framesDelay;
		private int _framesMultiplicity;
		private bool _isLooped;
		private int _pauseTime;
		private GifSaveType _saveType;
		/// <summary>
		/// Throws, so the shared options cannot be copied into a second object.
		/// </summary>
		private AnimationCfg(AnimationCfg other)
		{
			throw new System.InvalidOperationException("singleton cannot be copy-constructed");
		}

		private AnimationCfg()
		{
			_imageWidth = 0;
			_framesDelay = 250;
			_framesMultiplicity = 1;
			_isLooped = true;
			_pauseTime = 1;
			_saveType = GifSaveType.AST_AUTO;
		}
		public int ImageWidth
		{
			get => _imageWidth;
			set => _imageWidth = value;
		}

		public int FramesDelay
		{
			get => _framesDelay;
			set => _framesDelay = value;
		}

		public int FramesMultiplicity
		{
			get => _framesMultiplicity;
			set => _framesMultiplicity = value;
		}

		public bool IsLooped
		{
			// The bool is marshalled as one byte when passed to unmanaged code.
			[return: MarshalAs(UnmanagedType.U1)]
			get => _isLooped;
			[param: MarshalAs(UnmanagedType.U1)]
			set => _isLooped = value;
		}

		public int PauseTime
		{
			get => _pauseTime;
			set => _pauseTime = value;
		}

		public GifSaveType SaveType
		{
			get => _saveType;
			set => _saveType = value;
		}
		
		public static AnimationCfg Instance => _instance;
		private static readonly AnimationCfg _instance = new AnimationCfg();
	}
}
