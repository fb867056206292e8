using SlimDX;
using SlimDX.Direct3D9;

namespace CoverStationDX
{
	/// <summary>
	/// 描画する機能を提供するインターフェース
	/// </summary>
	internal interface IDrawable
	{
		/// <summary>
		/// 描画する
		/// </summary>
		/// <param name="device">device</param>
		void Draw(Device device);
	}

	/// <summary>
	/// Renderを提供するインターフェース
	/// </summary>
	internal interface IRender
	{
		/// <summary>
		/// 描画する
		/// </summary>
		/// <param name="device">device</param>
		void Render(Device device);
	}
}
