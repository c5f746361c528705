/*
 * Animates a fire-simulation result by advancing the manage panel's time slider from zero toward
 * its maximum on a background thread, then on normal completion can build an animated GIF from
 * recorded frames. The worker is configured through its setters before it runs: the model, the
 * panel, and the record and save-to-model flags. The DoWork loop reaches the panel only through
 * its InvokeMethod, since BackgroundWorker runs DoWork off the UI thread. Pausing is done by
 * resetting the shared Locker event, and stopping by requesting cancellation. Completion restores
 * the play icon in every outcome, and only an uncancelled, error-free run with recording on
 * produces a GIF.
 */
using Alviria.Revit.Imaging;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;

namespace Alviria.Revit.Ixnotec
{
	public class AnimationBackgroundWorker : BackgroundWorker
	{
		//----------------------------------------------------------------
		private IxnotecModel _pyrotextModel;
		private CalculationManagePanel _managePanel;
		private ManualResetEvent _locker;
		private bool _isRecord=false;
		private bool _saveToModel = false;
		private bool _isPaused = false;
		private int _framesCount = 0;
		//----------------------------------------------------------------
		#region Constructors
		public AnimationBackgroundWorker()
		{
			_pyrotextModel = null;
			_managePanel = null;
            _locker = null;
			bool initialized = false;
			try
			{
                // Created signalled, so the loop's WaitOne passes straight through until someone
                // resets Locker to pause.
                _locker = new ManualResetEvent(true);

                WorkerSupportsCancellation = true;
				this.DoWork += animationBackgroundWorker_DoWork;
				this.RunWorkerCompleted += animationBackgroundWorker_RunWorkerCompleted;
				initialized = true;
			}
			finally
			{
				// Only true if the try block threw before finishing, in which case the partly set
				// up worker is disposed before the exception propagates.
				if (!initialized)
				{
					Dispose(true);
				}
			}
		}
		#endregion
		//----------------------------------------------------------------
		public void SetPyrotextModel(IxnotecModel model)
		{
			_pyrotextModel = model;
		}
		//----------------------------------------------------------------
		public void SetManagePanel(CalculationManagePanel managePanel)
		{
			_managePanel = managePanel;
		}
		//----------------------------------------------------------------
		public void SetIsRecord(bool isRecord, bool saveToModel)
		{
			_isRecord = isRecord;
			_saveToModel = saveToModel;
		}
		//----------------------------------------------------------------
		public void SetIsPaused(bool isPaused)
		{
			_isPaused = isPaused;
		}
		//----------------------------------------------------------------
		public ManualResetEvent Locker
		{
			get
			{
				return _locker;
			}
		}
		//----------------------------------------------------------------
		public bool IsRecord
		{
			get
			{
				return _isRecord;
			}
		}
		//----------------------------------------------------------------
		public bool IsPaused
		{
			get
			{
				return _isPaused;
			}
			set
			{
				_isPaused = value;
			}
		}
		//----------------------------------------------------------------
		public int FramesCount
		{
			get
			{
				return _framesCount;
			}
		}
		//----------------------------------------------------------------
		private void animationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			object[] param = (object[])e.Argument;

			if (_managePanel != null)
			{
				_framesCount = 0;
				// The slider is reset to zero before its value is read, so playback always starts
				// from the beginning rather than from wherever the user left it.
				_managePanel.InvokeMethod(new Action<double>(_managePanel.ChangeSliderValue), new object[] { 0 });
				double timeStep = (double)_managePanel.InvokeMethod(new System.Func<double>(_managePanel.GetTimeStep), new object[] { });
				double sleeper = (double)_managePanel.InvokeMethod(new System.Func<double>(_managePanel.GetAnimationDelay), new object[] { });
				double curTime = (double)_managePanel.InvokeMethod(new System.Func<double>(_managePanel.GetSliderValue), new object[] {  });
				double maxTime = (double)_managePanel.InvokeMethod(new System.Func<double>(_managePanel.GetSliderMaxValue), new object[] {  });

                // Example: with timeStep 0.7 and maxTime 2, curTime goes 0.7, 1.4, 2.1, giving
                // three frames; the last value can overshoot maxTime and is passed to the slider
                // as is.
                if (curTime < maxTime)
				{
					do
					{
						//Пауза
						_locker.WaitOne();

						//Остановка пользователем
						if (CancellationPending)
						{
							e.Cancel = true;
							GC.KeepAlive(this);
							return;
						}

						curTime = curTime + timeStep;
						_managePanel.InvokeMethod(new Action<double>(_managePanel.ChangeSliderValue), new object[] { curTime });

						// Counts slider steps in this run, not files written; reset to zero at the
						// start of each run.
						_framesCount++;

						//Делаем паузу
						System.Threading.Thread.Sleep((int)sleeper);

					} while (curTime < maxTime);
				}
			}
			GC.KeepAlive(this);
		}
		//----------------------------------------------------------------
		private void animationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (_managePanel != null)
			{
				if (e.Error != null)
				{
					MessageBox.Show(e.Error.Message);
					// Every outcome, whether error, cancel or success, puts the play icon back.
					_managePanel.InvokeMethod(new Action<bool>(_managePanel.ChangePlayButtonIco), new object[] { true });
				}
				else if (e.Cancelled)
				{
					_managePanel.InvokeMethod(new Action<bool>(_managePanel.ChangePlayButtonIco), new object[] { true });
                }
				else
				{
					_managePanel.InvokeMethod(new Action<bool>(_managePanel.ChangePlayButtonIco), new object[] { true });
					if (_isRecord)
					{
						ImagingService service = ServiceProvider.Instance.GetService<ImagingService>();
						if (service != null)
						{
							GifCreationOptions parameters = new GifCreationOptions();
							// Frames are read from the configured animation folder, and the output
							// name is always animation.gif.
							parameters.SourceFolder =MainCfg.Instance.AnimationFolder;
							parameters.OutputFilename = "animation.gif";
							parameters.FramesDelay = AnimationCfg.Instance.FramesDelay;
							parameters.LoopDelay = AnimationCfg.Instance.PauseTime;
							parameters.IsLooped = AnimationCfg.Instance.IsLooped;
							parameters.FrameSkipFrequency = AnimationCfg.Instance.FramesMultiplicity;
							parameters.SaveType = AnimationCfg.Instance.SaveType;
							// False writes the GIF via MakeGif; true builds it in memory and
							// attaches it to the model instead.
							if (_saveToModel == false)
							{
								service.MakeGif(parameters);
							}
							else
							{
								var img = service.MakeGifInMemory(parameters);
								if (img != null)
								{
									// A null result from MakeGifInMemory skips attaching
									// altogether.
									var aImg = AImgScheldue.Create(AImgFormat.GIF, img, _pyrotextModel);
									
									// нужно обновлять номер нового изображения
									aImg.Number = _pyrotextModel.AImages.Count + 1;

									// The image is also written beside the model file, in the same
									// folder, only when that path exists on disk.
									if (System.IO.File.Exists(_pyrotextModel.Filepath))
									{
										var folder = System.IO.Path.GetDirectoryName(_pyrotextModel.Filepath);
										aImg.WriteAsFile(folder);
									}
								}

							}
						}
					}
				}
			}
			GC.KeepAlive(this);
		}
		//----------------------------------------------------------------
	}
}
