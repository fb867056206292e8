using System;
using System.Windows.Forms;

namespace CoverStationDX
{
	/// <summary>
	/// ズームエフェクト
	/// </summary>
	internal class ZoomEffect : AbstractEffect
	{
		private float step;
		private float ending;
		private float beginning;
		private float actual;

		/// <summary>
		/// デフォルトコンストラクタは非公開
		/// </summary>
		private ZoomEffect()
			: base()
		{
		}

		/// <summary>
		/// インスタンスを生成する
		/// </summary>
		/// <param name="info">PictureInfoのインスタンス</param>
		public ZoomEffect(PictureInfo info)
			: this()
		{
			this.pictureInfo = info;
		}

		/// <summary>
		/// 徐々に拡大する
		/// </summary>
		/// <param name="zoom">何倍にするか</param>
		/// <param name="step">拡大する数値</param>
		/// <param name="delay">行間時間</param>
		public void ChangeSmooth(float zoom, float step, int delay)
		{
			// Starts from the current Zoom and moves it by step each tick toward zoom; which one is
			// larger decides the direction.
			this.beginning = pictureInfo.Zoom;

			// A run that is still going stops where it is.
			if (base.timer != null)
			{
				base.timer.Stop();
			}

			#region パラメータを初期化する
			this.ending = zoom;
			this.actual = 0;
			this.step = step;
			#endregion

			base.timer = new Timer();
			base.timer.Tick += new EventHandler(ChangeSmoothProcessor);
			base.timer.Interval = delay;
			base.timer.Start();
		}

		/// <summary>
		/// タイマーから呼び出されるプロセス
		/// </summary>
		/// <param name="sender">呼び出し元のオブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void ChangeSmoothProcessor(object sender, EventArgs e)
		{
			float am;

			// step must be positive: at 0 the timer stops only if the start already equals zoom.
			if (this.beginning > this.ending)
			{
				am = this.step * (-1);
			}
			else
			{
				am = this.step;
			}

			this.actual += am;
			pictureInfo.Zoom = this.beginning + this.actual;

			if (this.beginning > this.ending)
			{
				// The last step lands on zoom exactly: going from 1.0 toward 0 by 0.3 ends at 0.
				if (this.beginning + this.actual <= this.ending)
				{
					pictureInfo.Zoom = this.ending;
					(sender as Timer).Stop();
					InvokeAfterStopEvent();
				}
				else
				{
					InvokeProcessingEvent();
				}
			}
			else
			{
				if (this.beginning + this.actual >= this.ending)
				{
					pictureInfo.Zoom = this.ending;
					(sender as Timer).Stop();
					InvokeAfterStopEvent();
				}
				else
				{
					InvokeProcessingEvent();
				}
			}
		}

	}
}
