/*
 * Plays a longer opening sequence for sessions whose render profile selects it. First comes the
 * usual fade-in of the disconnected image, then a second image fades in and out, a short pause
 * follows, and finally a host-name image shrinks and fades. On each render, the elapsed time since
 * the connection start picks the stage, so the stage durations must add up to the opening time set
 * in the constructor. The connect sound is played from the render path after the second stage, so
 * the completion handler here does not play it.
 */
using Selvotia.Core;

namespace Selvotia.Application {
	//Stars Wars!
	public class StarWarsSessionData : TerminalSessionOpenCloseEffect {
		/// <summary>
		/// Both bitmaps are built only when the session has a connection parameter. Their textures
		/// stay 0 until the first opening render uploads them.
		/// </summary>
		public SelvotiaBitmap hostNameBitmap;
		public int hostNameTexture;
		public SelvotiaBitmap longTimeAgoBitmap;
		public int longTimeAgoTexture;
		
		public const double LongTimeAgoOpen = 0.4;
		public const double LongTimeAgoDuration = 2;
		public const double PauseDuration = 0.3; //短かすぎると見逃すので0.2〜0.3の間ぐらいがよいか
		public const double StarWarsLogoDuration = 8;

		public StarWarsSessionData(TerminalEmulator.TerminalSession session)
			:base(session) {
			if (_parameter != null) {
				hostNameBitmap = GEnv.Platform.WindowService.CreateSessionImage_StarwarsHostName(_session);
				longTimeAgoBitmap = GEnv.Platform.WindowService.CreateSessionImage_LongTimeAgo();

				double effect1 = GEnv.Platform.Preferences.Effects.RegurarOpeningStage1EffectDuration * 0.001; //フェッシュ
				// Total opening time is the sum of all stages: a stage-one preference of 500 ms
				// gives 0.5 + 2 + 0.3 + 8 = 10.8 seconds.
				_openingEffectTimeSec = effect1 + LongTimeAgoDuration + PauseDuration + StarWarsLogoDuration;

				_closingEffectTimeSec = effect1;
			}
		}

		//接続再開時のエフェクト
		public override void Render_OpeningEffect(SelvotiaGraphics pg) {
			RenderBackground(pg);

			// Both textures are uploaded together, so testing one of them tells whether the upload
			// has happened.
			if (longTimeAgoTexture == 0) {
				hostNameTexture = hostNameBitmap.ToGLTexture();
				longTimeAgoTexture = longTimeAgoBitmap.ToGLTexture();
			}

			double second = GEnv.Platform.OS.RenderingNow.Subtract(_session.StatusInfo.connectionStartTime).TotalSeconds;
			double effect1 = GEnv.Platform.Preferences.Effects.RegurarOpeningStage1EffectDuration * 0.001; //フェッシュ

			//1. 通常のくらい画面が明らくなっていく
			if (second <= effect1) {
				float progress = (float)(second / effect1);
				RenderOpenOrCloseEffect(pg, progress);
				return;
			}

			//２．エフェクト:LongTimeAgo
			double secLongTimeAgo = second - effect1;
			if (secLongTimeAgo <= LongTimeAgoDuration) {
				//0〜LongTimeAgoOpen の時間でそだっていって フェードアウト
				double rate = 2.5;
				// Opacity ramps from 0 to 1 over the first 0.4 s (0.2 s gives 0.5) and holds at 1.
				// It then falls between 1.6 s and 2 s (1.8 s gives 0.5).
				double c = secLongTimeAgo < LongTimeAgoOpen ? secLongTimeAgo  * rate : secLongTimeAgo > 1.6 ? (LongTimeAgoDuration - secLongTimeAgo) * rate  : 1;
				RenderLongTimeAgoLogo(pg, (float)c);
				return;
			}

			//後ろから
			PlayConnectSound();
			// Between the end of the previous stage and the end of the pause, only the background
			// is drawn.
			if (secLongTimeAgo >= LongTimeAgoDuration + PauseDuration) {
				// 3. スターウォーズロゴ
				double progress = (secLongTimeAgo -(LongTimeAgoDuration + PauseDuration) ) / StarWarsLogoDuration;
				RenderStarwarsLogo(pg, (float)progress);
				return;
			}
			
		}

		//再接続完了時
		public override void OnConnectionComplete() {
			if (_interruptConnectionDialogFlag)
				CloseInterruptConnectionDialog();
			
			GEnv.Platform.WindowService.ReserveRefreshTabBar(_session);
		}

		// スターウォーズロゴの描画
		private void RenderStarwarsLogo(SelvotiaGraphics pg, float progress) {
			// Scale runs from 3 at progress 0 down to 0.05 at progress 1, and nothing is drawn
			// once it turns negative. Opacity stays 1 until 0.95 and then drops linearly, so 0.975
			// gives 0.5.
			double scale = -2.95 * progress + 3;
			if (scale < 0)
				return;
			float opacity = progress < 0.95f ? 1 : (progress - 0.95f) / (-0.05f) + 1;
			Size imgSize = new Size(hostNameBitmap.Width, hostNameBitmap.Height);
			RectD border = new RectD((pg.surfaceWidth - imgSize.Width * scale) * 0.5, (pg.surfaceHeight - imgSize.Height * scale) * 0.5, imgSize.Width * scale, imgSize.Height * scale);
			GEnv.Platform.GL.Color4(1, 1, 1, opacity);

			GEnv.Platform.GL.DrawTexture(hostNameTexture, GLUtil.FullTextureRect(), GLUtil.WindowToGLRect(pg.surfaceWidth, pg.surfaceHeight, border.Left, border.Top, border.Width, border.Height));
		}

		//LongTimeAgo の描画
		private void RenderLongTimeAgoLogo(SelvotiaGraphics pg, float progress) {
			Size imgSize = new Size(longTimeAgoBitmap.Width, longTimeAgoBitmap.Height);
			RectD border = new RectD((pg.surfaceWidth - imgSize.Width) / 2, (pg.surfaceHeight - imgSize.Height) / 2, imgSize.Width, imgSize.Height);
			GEnv.Platform.GL.Color4(1, 1, 1, progress);
			GEnv.Platform.GL.DrawTexture(longTimeAgoTexture, GLUtil.FullTextureRect(), GLUtil.WindowToGLRect(pg.surfaceWidth, pg.surfaceHeight, border.Left, border.Top, border.Width, border.Height));
		}

		/// <summary>
		/// The base call deletes the background texture. The two effect textures are deleted here
		/// only if they were uploaded.
		/// </summary>
		public override void Dispose() {
			base.Dispose();

			if (longTimeAgoTexture != 0) GEnv.Platform.GL.DeleteTexture(longTimeAgoTexture);
			if (hostNameTexture != 0) GEnv.Platform.GL.DeleteTexture(hostNameTexture);
		}
	}
}
