/*
 * Draws the default open and close animation for a terminal session and reacts to its connection
 * events. The constructor builds an image of the disconnected session and sets both effect
 * durations from the stage-one preference. The texture is uploaded lazily by RenderBackground,
 * which every render path calls before drawing. Opening zooms the half-size image from 1.05x
 * toward 3x while fading it out, and closing runs the same curve in reverse.
 * CheckUnderSessionEffect advances the session status and tells callers whether an effect is still
 * in progress, and Create picks the subclass when the render profile asks for it.
 */
using System;
using Selvotia.Protocols;
using Selvotia.Core;
using Selvotia.TerminalEmulator;

namespace Selvotia.Application {
	//標準の接続時エフェクト
	public class TerminalSessionOpenCloseEffect {
		protected TerminalSession _session;
		protected SelvotiaBitmap _bitmap;
		protected ConnectionParameter _parameter; //volatile
		protected int _texture;
		protected double _openingEffectTimeSec;
		protected double _closingEffectTimeSec;
		/// <summary>
		/// Set once the connection-interrupt dialog has been scheduled, so the dialog is opened
		/// only once and is closed on completion or failure.
		/// </summary>
		protected bool _interruptConnectionDialogFlag;
		/// <summary>
		/// Guards PlayConnectSound so the sound plays at most once per effect instance.
		/// </summary>
		protected bool _connectSound;

		protected bool _disposed = false;

		public TerminalSessionOpenCloseEffect(TerminalSession session) {
			_session = session;
			_parameter = session.ConnectionParameter;

			if (_parameter != null) {
				_bitmap = GEnv.Platform.WindowService.CreateDisconnectedSessionImage(_session);

				// The preference is in milliseconds, so 500 becomes 0.5 seconds for both
				// directions. Without a connection parameter, both times stay 0.
				double effect1 = GEnv.Platform.Preferences.Effects.RegurarOpeningStage1EffectDuration * 0.001; //フェッシュ
				_openingEffectTimeSec = effect1;
				_closingEffectTimeSec = effect1;
			}
		}

		public int TexureID {
			get {
				return _texture;
			}
		}

		public Size BitmapSize {
			get {
				return new Size(_bitmap.Width, _bitmap.Height);
			}
		}

		//秒
		public double OpeningEffectTimeSec {
			get {
				return _openingEffectTimeSec;
			}
		}

		//秒
		public double ClosingEffectTimeSec {
			get {
				return _closingEffectTimeSec;
			}
		}

		public void RenderBackground(SelvotiaGraphics g) {
			if (_disposed)
				return;

			if (_texture == 0) {
				_texture = _bitmap.ToGLTexture();
			}

			BackgroundImage image = _session.RenderProfile.Background;
			if (image != null) {
				image.SafeLoad();
				image.Render(g, 1);
			}
		}

		/// <summary>
		/// Returns true while an effect is still in progress and reports the current status through
		/// effect. Preview sessions count as Running. Before a connection starts, the closing
		/// status is advanced and any state other than Standby counts as an effect. After it
		/// starts, the status is advanced until it reaches Running.
		/// </summary>
		public bool CheckUnderSessionEffect(out TerminalEmulator.SessionStatus effect) {
			effect = TerminalEmulator.SessionStatus.Terminated;
			DateTime now = GEnv.Platform.OS.RenderingNow;
			TerminalEmulator.SessionStatusInfo status = _session.StatusInfo;

			if (_session.IsPreviewMode) {
				effect = TerminalEmulator.SessionStatus.Running;
				return true;
			}
			else if (!status.ConnectionStarted) {
				status.CheckStatusClosing(now, _closingEffectTimeSec);
				effect = status.currentStatus;
				return status.currentStatus != TerminalEmulator.SessionStatus.Standby;
			}
			else {
				if (status.currentStatus != TerminalEmulator.SessionStatus.Running) {
					status.CheckStatusRunning(now, _openingEffectTimeSec);
				}
				effect = status.currentStatus;
				return status.currentStatus != TerminalEmulator.SessionStatus.Running;
			}
		}

		public virtual void Dispose() {
			_disposed = true;

			if (_texture != 0) {
				// The field is cleared before the delete, and _disposed keeps RenderBackground
				// from uploading a new texture afterwards.
				int replica = _texture;
				_texture = 0;
				GEnv.Platform.GL.DeleteTexture(replica);
			}
		}

		//Connection Open time effect
		public virtual void Render_OpeningEffect(SelvotiaGraphics pg) {
			if (_disposed)
				return;

			RenderBackground(pg);

			double second = GEnv.Platform.OS.RenderingNow.Subtract(_session.StatusInfo.connectionStartTime).TotalSeconds;
			// Once the opening has lasted the configured number of seconds, the interrupt dialog
			// is opened at the next idle moment.
			if (!_interruptConnectionDialogFlag && second >= SelvotiaRuntimeOpts.ConnectionInterruptDialogShowTimeSec) {
				_interruptConnectionDialogFlag = true;
				GEnv.Platform.OS.AtNextIdle(delegate() {
					GEnv.Platform.WindowService.ControlConnectionInterruptDialog(_session, true);
				});
			}

			// Past progress 1, only the background is drawn.
			float progress = (float)(second / OpeningEffectTimeSec);
			if (progress <= 1) {
				RenderOpenOrCloseEffect(pg, progress);
			}
		}

		public virtual void Render_ClosingEffect(SelvotiaGraphics pg) {
			if (_disposed)
				return;

			RenderBackground(pg);

			double second = GEnv.Platform.OS.RenderingNow.Subtract(_session.StatusInfo.connectionEndEffectStage1EndTime).TotalSeconds;
			float progress = (float)(second / ClosingEffectTimeSec);
			// Progress is reversed and clamped at 0, so the image shrinks back toward 1.05x and
			// stays there once the closing time has passed.
			RenderOpenOrCloseEffect(pg, Math.Max(0, 1 - progress));
		}

		protected void RenderOpenOrCloseEffect(SelvotiaGraphics pg, float progress) {
			// Progress 0 gives scale 1.05 and progress 1 gives 3.0. Progress 0.65 gives opacity
			// 0.35 / -0.7 + 1 = 0.5. This draws _texture, so RenderBackground must have run first.
			double scale = 1.05 + 1.95 * progress;
			//不透明度: 30%経過までは100%
			// 30%過ぎると30%-100%までの間に0%に変化する
			float opacity = progress < 0.3 ? 1 : (progress - 0.3f) / -0.7f + 1; // progress 0.3 => 1

			// The image is drawn centred. An 800x600 bitmap becomes 400x300, which at scale 1.05
			// fills a 420x315 rectangle.
			Size imgSize = InitialBitmapSize();
			RectD border = new RectD((pg.surfaceWidth - imgSize.Width * scale) * 0.5, (pg.surfaceHeight - imgSize.Height * scale) * 0.5, imgSize.Width * scale, imgSize.Height * scale);

			GEnv.Platform.GL.Color4(1, 1, 1, opacity);
			GEnv.Platform.GL.DrawTexture(_texture, GLUtil.FullTextureRect(), GLUtil.WindowToGLRect(pg.surfaceWidth, pg.surfaceHeight, border.Left, border.Top, border.Width, border.Height));
		}

		//自然体の大きさ
		public Size InitialBitmapSize() {
			return new Size(BitmapSize.Width / 2, BitmapSize.Height / 2);
		}

		//接続完了時
		public virtual void OnConnectionComplete() {
			if (_interruptConnectionDialogFlag)
				CloseInterruptConnectionDialog();

			GEnv.Platform.WindowService.ReserveRefreshTabBar(_session);
			PlayConnectSound();
		}
		//接続失敗時
		public void OnConnectionFail() {
			if (_interruptConnectionDialogFlag)
				CloseInterruptConnectionDialog();

			GEnv.Platform.WindowService.ReserveRefreshTabBar(_session);
		}

		//接続再開始時
		public void OnConnectionStart() {
			GEnv.Platform.WindowService.ReserveRefreshTabBar(_session);
		}

		//切断時
		public void OnDisconnect() {
			GEnv.Platform.WindowService.ReserveRefreshTabBar(_session);
		}

		protected void CloseInterruptConnectionDialog() {
			GEnv.Platform.OS.AtNextIdle(delegate() {
				GEnv.Platform.WindowService.ControlConnectionInterruptDialog(_session, false);
			});
		}

		protected void PlayConnectSound() {
			// The sound plays only when one is configured in the terminal settings, and only on
			// the first call.
			if (!_connectSound && !string.IsNullOrEmpty(_session.TerminalSettings.ConnectSound)) {
				_connectSound = true;
				GEnv.Platform.OS.PlaySound(_session.TerminalSettings.ConnectSound);
			}
		}

		//factory
		public static TerminalSessionOpenCloseEffect Create(TerminalSession session, RenderProfile prof) {
			// A StarWarsRenderProfile gets the staged subclass, and every other profile gets this
			// default effect.
			if (prof is StarWarsRenderProfile)
				return new StarWarsSessionData(session);
			else
				return new TerminalSessionOpenCloseEffect(session);
		}
	}
}
