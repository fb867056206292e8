/*
 * Builds one PictureInfo per stored application record and selects pictures by page. Collect gives
 * each record an 80 by 80 picture at the origin, with full opacity, zoom 1 and a texture made from
 * its file's icon. The list keeps Load's page-then-number order. ChoicePage keeps that order while
 * filtering to one page, and its three-argument form also spreads the chosen pictures evenly
 * around a circle of angles. EndOfPage reports the highest page found.
 */
using System;
using System.Collections.Generic;

using SlimDX;
using SlimDX.Direct3D9;

namespace CoverStationDX
{
	/// <summary>
	/// プログラムの実行情報などを集める
	/// </summary>
	internal class ExecuteInfo
	{
		public static IList<PictureInfo> Collect(Device device)
		{
			IList<ApplicationRecord> records = DataController.Load();
			IList<PictureInfo> infos = new List<PictureInfo>();

			foreach (ApplicationRecord record in records)
			{
				PictureInfo picture = new PictureInfo();

				picture.ExecuteInformation = record;
				picture.Left = 0;
				picture.Top = 0;
				picture.Width = 80;
				picture.Height = 80;
				picture.ReverseOpacity = 1.0f;
				picture.Zoom = 1.0f;
				picture.Angle = new Angle(0);
				picture.SourceSize = new System.Drawing.Rectangle(picture.Left, picture.Top, picture.Width, picture.Height);
				picture.Texture = BitmapUtil.ConvertToTexture(device, BitmapUtil.LoadIcon(record.FilePath));

				infos.Add(picture);
			}

			return infos;
		}

		public static IList<PictureInfo> ChoicePage(int page, IList<PictureInfo> infos)
		{
			IList<PictureInfo> info = new List<PictureInfo>();

			for (int i = 0; i < infos.Count; i++)
			{
				PictureInfo p = infos[i];
				if (p.ExecuteInformation.Page == page)
				{
					info.Add(p);
				}
			}

			return info;
		}

		public static IList<PictureInfo> ChoicePage(int page, IList<PictureInfo> infos, Angle initAngle)
		{
			IList<PictureInfo> info = new List<PictureInfo>();

			#region 指定したページのみの情報を集める
			for (int i = 0; i < infos.Count; i++)
			{
				PictureInfo p = infos[i];
				if (p.ExecuteInformation.Page == page)
				{
					info.Add(p);
				}
			}
			#endregion

			if (info.Count == 0)
			{
				return info;
			}

			#region 描画する角度を決める
			// The step is 360 divided by the count, rounded to an int. Three pictures give 120, so
			// the angles are initAngle, +120 and +240. Seven pictures give 51, leaving a 3-degree
			// gap before the first.
			int step = Convert.ToInt32((360.0f / info.Count));
			Angle angle = new Angle(initAngle.Value);
			for (int j = 0; j < info.Count; j++)
			{
				info[j].Angle = angle.Clone() as Angle;
				angle.Add(step);
			}
			#endregion

			return info;
		}

		/// <summary>
		/// ページの最後のページ番号を返す
		/// </summary>
		/// <param name="infos">PictureInfoのIList</param>
		public static int EndOfPage(IList<PictureInfo> infos)
		{
			// Starting at 0 means an empty list returns 0.
			int end = 0;

			foreach (PictureInfo info in infos)
			{
				if (end < info.ExecuteInformation.Page)
				{
					end = info.ExecuteInformation.Page;
				}
			}

			return end;
		}
	}
}
