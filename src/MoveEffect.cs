/*
 * Slides a PictureInfo's Left and Top toward a target, driven by a Windows Forms timer.
 * ChangeSmooth splits each axis's distance into sixteen equal signed steps and starts the timer.
 * Each tick adds one step, writes the rounded position back and raises the processing event. Once
 * both axes reach or pass their targets, it snaps to the exact end, stops the timer and raises the
 * after-stop event instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoverStationDX
{
	/// <summary>
	/// 移動エフェクト
	/// </summary>
	internal class MoveEffect : AbstractEffect
	{
		private Point beginning;
		private Point ending;
		/// <summary>
		/// Change per tick on each axis; it is negative when moving left or up.
		/// </summary>
		private Amount amount;
		/// <summary>
		/// Offset moved so far from beginning, kept unrounded so that each position is rounded only
		/// once.
		/// </summary>
		private Amount actual;

		/// <summary>
		/// デフォルトコンストラクタは非公開
		/// </summary>
		private MoveEffect()
			: base()
		{
		}

		/// <summary>
		/// インスタンスを生成する
		/// </summary>
		/// <param name="info">PictureInfoのインスタンス</param>
		public MoveEffect(PictureInfo info)
			: this()
		{
			this.pictureInfo = info;
		}

		/// <summary>
		/// 徐々に移動する
		/// </summary>
		/// <param name="top">移動後のY位置</param>
		/// <param name="left">移動後のX位置</param>
		/// <param name="delay">移動する間隔</param>
		public void ChangeSmooth(int top, int left, int delay)
		{
			this.beginning.X = pictureInfo.Left;
			this.beginning.Y = pictureInfo.Top;

			this.ending.X = left;
			this.ending.Y = top;

			// Moving Left from 0 to 100 gives 6.25 per tick, reaching 100 after sixteen ticks. A
			// zero distance gives a zero step.
			this.amount.X = Math.Abs(left - pictureInfo.Left) / 16.0;
			this.amount.Y = Math.Abs(top - pictureInfo.Top) / 16.0;

			this.actual.X = 0;
			this.actual.Y = 0;

			if (left < pictureInfo.Left)
			{
				this.amount.X *= -1;
			}
			if (top < pictureInfo.Top)
			{
				this.amount.Y *= -1;
			}

			timer = new Timer();
			timer.Tick += new EventHandler(ChangeSmoothProcessor);
			timer.Interval = delay;
			timer.Start();
		}

		/// <summary>
		/// タイマーから呼び出されるプロセス
		/// </summary>
		/// <param name="sender">呼び出し元のオブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void ChangeSmoothProcessor(object sender, EventArgs e)
		{
			this.actual.X += this.amount.X;
			this.actual.Y += this.amount.Y;

			pictureInfo.Left = Convert.ToInt32(this.beginning.X + this.actual.X);
			pictureInfo.Top = Convert.ToInt32(this.beginning.Y + this.actual.Y);

			// Each branch pairs one direction per axis. An axis with a zero step passes both its
			// <= and >= tests, so a move along one axis only ends once that axis arrives.
			if (this.amount.X <= 0 && this.beginning.X + this.actual.X <= this.ending.X &&
				this.amount.Y <= 0 && this.beginning.Y + this.actual.Y <= this.ending.Y)
			{
				pictureInfo.Left = this.ending.X;
				pictureInfo.Top = this.ending.Y;
				(sender as Timer).Stop();
				InvokeAfterStopEvent();
			}
			else if (this.amount.X >= 0 && this.beginning.X + this.actual.X >= this.ending.X &&
				this.amount.Y >= 0 && this.beginning.Y + this.actual.Y >= this.ending.Y)
			{
				pictureInfo.Left = this.ending.X;
				pictureInfo.Top = this.ending.Y;
				(sender as Timer).Stop();
				InvokeAfterStopEvent();
			}
			else if (this.amount.X <= 0 && this.beginning.X + this.actual.X <= this.ending.X &&
				this.amount.Y >= 0 && this.beginning.Y + this.actual.Y >= this.ending.Y)
			{
				pictureInfo.Left = this.ending.X;
				pictureInfo.Top = this.ending.Y;
				(sender as Timer).Stop();
				InvokeAfterStopEvent();
			}
			else if (this.amount.X >= 0 && this.beginning.X + this.actual.X >= this.ending.X &&
				this.amount.Y <= 0 && this.beginning.Y + this.actual.Y <= this.ending.Y)
			{
				pictureInfo.Left = this.ending.X;
				pictureInfo.Top = this.ending.Y;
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
