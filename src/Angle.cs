/*
 * Keeps an integer angle in degrees that Add and Sub change by a given amount or by one, wrapping
 * once across 0 or 360. Clone copies the angle into a separate instance.
 */
using System;

namespace CoverStationDX
{
    public class Angle : ICloneable
    {
        #region メンバ変数の宣言
        /// <summary>
        /// 角度を保持する変数。
        /// </summary>
        private int angle;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public Angle()
        {
            this.angle = 0;
        }

        /// <summary>
        /// オーバーロードされたコンストラクタ。
        /// <param name="angle">角度を指定します。</param>
        /// </summary>
        public Angle(int angle)
        {
            this.angle = angle;
        }
        #endregion

        #region 拡張されたプロパティの宣言
        /// <summary>
        /// 角度を保持するプロパティ。
        /// <example>
        /// 参照変数・・・this.xxAngle.Value
        /// 代入式・・・　this.xxAngle.Value = 123
        /// </example>
        /// </summary>
        public int Value
        {
            get { return this.angle; }
            // The setter stores the value as given, so a value outside 0 to 360 stays there until
            // Add or Sub wraps it.
            set { this.angle = value; }
        }
        #endregion

        #region 拡張されたメソッドの宣言
        /// <summary>
        /// 角度を加算するメソッド。
        /// <param name="value">加算する角度を指定します。</param>
        /// </summary>
        public void Add(int value)
        {
            // Only one wrap is applied, and only above 360, so a start and a value both in 0 to
            // 360 give a result in 0 to 360: 350 plus 20 gives 370, stored as 10, while 340 plus
            // 20 stays 360.
            int calcAngle = this.angle + value;

            if (calcAngle > 360) calcAngle -= 360;

            this.angle = calcAngle;
        }

        /// <summary>
        /// 角度を加算するメソッド。
        /// </summary>
        public void Add()
        {
            this.Add(1);
        }

        /// <summary>
        /// 角度をマイナスするメソッド。
        /// <param name="value">マイナスする角度を指定します。</param>
        /// </summary>
        public void Sub(int value)
        {
            // Sub wraps only below 0: 10 minus 20 gives -10, stored as 350, and 0 minus 0 stays 0.
            int calcAngle = this.angle - value;

            if (calcAngle < 0) calcAngle += 360;

            this.angle = calcAngle;
        }

        /// <summary>
        /// 角度をマイナスするメソッド。
        /// </summary>
        public void Sub()
        {
            this.Sub(1);
        }

        /// <summary>
        /// 現在のインスタンスと等しいインスタンスを新しく生成するメソッド。
        /// </summary>
        /// <returns>等しいインスタンスを返す。</returns>
        public object Clone()
        {
            // Angle holds only this int, so the copy shares nothing with the original.
            return new Angle()
            {
                angle = this.angle
            };
        }
        #endregion
    }
}
