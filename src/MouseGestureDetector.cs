namespace CoverStationDX
{
    using System;
    using System.Windows.Forms;
    using System.Text;
    using System.Drawing;

    #region MouseGestureDetector
    /// <summary>
    /// マウスジェスチャーを検知する機能を持ちます。
    /// </summary>
    internal class MouseGestureDetector
    {
        #region 定数
        /// <summary>
        /// ↑を表す定数。
        /// </summary>
        public const string UP = "U";
        /// <summary>
        /// →を表す定数。
        /// </summary>
        public const string RIGHT = "R";
        /// <summary>
        /// ↓を表す定数。
        /// </summary>
        public const string DOWN = "D";
        /// <summary>
        /// ←を表す定数。
        /// </summary>
        public const string LEFT = "L";
        #endregion

        #region 宣言
        /// <summary>
        /// ジェスチャーが検知された時のイベント。
        /// </summary>
        public event EventHandler Detect = null;
        /// <summary>
        /// 最後のポイント。
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// 履歴。
        /// </summary>
        private StringBuilder history = new StringBuilder();
        /// <summary>
        /// 履歴のクリア用タイマー。
        /// </summary>
        private Timer eraser = new Timer();
        /// <summary>
        /// ジェスチャーのフォーマット。
        /// </summary>
        private string gesture;
        /// <summary>
        /// 履歴の最後のフィールド。
        /// </summary>
        private string lastInHistory;

        /// <summary>
        /// True only between right-button down and up. Moves outside that window are ignored.
        /// </summary>
        private bool mouseDownR;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Clears the stroke history after 600 ms with no right-dragged movement, so a gesture has
        /// to be drawn without pausing.
        /// </summary>
        private MouseGestureDetector()
        {
            //マウスの履歴をクリアするタイマー系の初期化
            this.eraser.Tick +=
                    new EventHandler(
                        delegate(object sender, EventArgs e)
                        {
                            // "-" matches no direction, so the next move is always recorded.
                            this.lastInHistory = "-";
                            this.history = new StringBuilder();
                        }
                    );

            // A Windows Forms timer ticks on the UI thread, the same thread as the mouse handlers.
            this.eraser.Interval = 600;
            this.eraser.Start();
        }

        /// <summary>
        /// gesture is a string of U, R, D and L letters, matched against the end of the history,
        /// e.g. "DR".
        /// </summary>
        public MouseGestureDetector(string gesture) :
            this()
        {
            this.gesture = gesture;

            this.lastInHistory = "-";
            this.mouseDownR = false;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// マウスの右ボタンが押された時のメソッド。
        /// <param name="sender">イベントを発生させたインスタンス。</param>
        /// <param name="e">イベントの詳細。</param>
        /// </summary>
        public void OnRightButtonDown(object sender, MouseEventArgs e)
        {
            this.mouseDownR = true;
            this.lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// マウスの右ボタンが戻った時のメソッド。
        /// <param name="sender">イベントを発生させたインスタンス。</param>
        /// <param name="e">イベントの詳細。</param>
        /// </summary>
        public void OnRightButtonUp(object sender, MouseEventArgs e)
        {
            this.mouseDownR = false;
        }

        /// <summary>
        /// マウスカーソルが移動した時。
        /// <param name="sender">イベントを発生させたインスタンス。</param>
        /// <param name="e">イベントの詳細。</param>
        /// </summary>
        public void OnMove(object sender, MouseEventArgs e)
        {
            if (this.mouseDownR == false) return;

            // A move that goes nowhere is no stroke.
            if (e.X == this.lastPoint.X && e.Y == this.lastPoint.Y) return;

            ///タイマーを止めておく。
            this.eraser.Stop();

            // lastPoint is where the right button went down, so the first move of a drag is
            // measured from there.
            int resultX = Math.Abs(e.X - lastPoint.X);
            int resultY = Math.Abs(e.Y - lastPoint.Y);

            // The larger axis decides the direction, and ties go to vertical. A repeated direction
            // is not appended, so three right moves record one R.
            if (resultX > resultY)
            {
                if (this.lastPoint.X > e.X)
                {
                    if (!this.lastInHistory.Equals(LEFT))
                    {
                        this.history.Append(LEFT);
                        this.lastInHistory = LEFT;
                    }
                }
                else
                {
                    if (!this.lastInHistory.Equals(RIGHT))
                    {
                        this.history.Append(RIGHT);
                        this.lastInHistory = RIGHT;
                    }
                }
            }
            else
            {
                // Screen Y grows downward, so a smaller Y means up.
                if (this.lastPoint.Y > e.Y)
                {
                    if (!this.lastInHistory.Equals(UP))
                    {
                        this.history.Append(UP);
                        this.lastInHistory = UP;
                    }
                }
                else
                {
                    if (!this.lastInHistory.Equals(DOWN))
                    {
                        this.history.Append(DOWN);
                        this.lastInHistory = DOWN;
                    }
                }
            }

            //ジェスチャー認定。
            if (this.history.ToString().EndsWith(this.gesture) && this.Detect != null)
            {
                // The history is cleared before Detect is raised, so the same strokes cannot fire
                // twice and the handler sees an empty history. The last stroke stays, so a drag
                // that goes on the same way records nothing more.
                this.history = new StringBuilder();

                this.Detect(this, new EventArgs());
            }

            ///最後の位置更新。
            this.lastPoint = new Point(e.X, e.Y);

            ///タイマーを再始動。
            this.eraser.Start();
        }
        #endregion
    }
    #endregion
}
