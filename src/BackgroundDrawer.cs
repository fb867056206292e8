/*
 * Draws one PictureInfo's texture from the top-left corner of the screen, faded by that picture's
 * ReverseOpacity.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace CoverStationDX
{
	/// <summary>
	/// 背景を描く
	/// </summary>
	internal class BackgroundDrawer : IDrawable
	{
		private PictureInfo picture;


		private BackgroundDrawer()
		{
		}

		/// <summary>
		/// インスタンスを生成する
		/// </summary>
		/// <param name="info">PictureInfoのインスタンス</param>
		public BackgroundDrawer(PictureInfo info)
			: this()
		{
			this.picture = info;
		}


		#region IDrawable メンバ

		/// <summary>
		/// 描画する
		/// </summary>
		/// <param name="device">SlimDXのDeviceオブジェクト</param>
		public void Draw(Device device)
		{
			using (Sprite sprite = new Sprite(device))
			{
				sprite.Begin(SpriteFlags.AlphaBlend);
				// ReverseOpacity becomes the alpha of a white tint. A value of 1 draws the texture
				// unchanged and 0 hides it; the AlphaBlend flag passed to Begin is what makes that
				// alpha take effect.
				sprite.Draw(picture.Texture, Vector3.Zero, new Vector3(0, 0, 1), new Color4(picture.ReverseOpacity, 1, 1, 1));
				sprite.End();
			}
		}

		#endregion
	}
}
