/*
 * Shows a topmost notice window that slides in from beyond the right edge of the primary screen's
 * working area, waits ClientUtil.tipsTime seconds, then slides back out and closes. One timer
 * drives both slides: Load starts it with AnimationTimer_Tick, and StartCloseAnimation swaps in
 * CloseAnimationTimer_Tick. A click on the window or its label starts the slide out at once.
 */
using TaldaZo.Util;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaldaZo.View
{
    public partial class Frm_Notice : Form
    {
        // 目标位置（自动计算）
        private int _targetX;
        private int _targetY;

        // 动画参数
        private const int AnimationStep = 20; // 每次移动的像素数
        private const int MarginRight = 10;   // 距屏幕右边距
        private const int MarginBottom = 10;  // 距屏幕底部边距

        // 计时器
        private readonly Timer _closeTimer = new Timer();
        /// <summary>
        /// Ticks every 10 ms, and which slide it drives depends on the Tick handler attached at the
        /// time.
        /// </summary>
        private readonly Timer _animationTimer = new Timer();

        public Frm_Notice()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it replaces the designer's size before
            // computing positions from Width and Height.
            InitializeForm();
            InitializeTimers();
            // the label fills the window, so its clicks are the window's
            lb_message.MouseClick += (s, e) => OnMouseClick(e);
        }

        private void InitializeForm()
        {
            // 初始化窗体属性
            this.Size = new Size(400, 200);
            // Manual placement keeps Windows from overriding the off-screen Location set below.
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;

            // 计算目标位置（屏幕右下角）
            Rectangle screenBounds = Screen.PrimaryScreen.WorkingArea;
            // For example, with a working area ending at x = 1920, the target X is 1920 − 400 − 10
            // = 1510 and the start X is 1930, so the slide in covers 420 pixels, or 21 ticks of 20
            // pixels.
            _targetX = screenBounds.Right - this.Width - MarginRight;
            _targetY = screenBounds.Bottom - this.Height - MarginBottom;

            // 设置窗体初始位置（屏幕右侧外）
            this.Location = new Point(
                screenBounds.Right + MarginRight, // X =屏幕最右边 + 边距（完全隐藏在屏幕外）
                _targetY                           // Y = 目标Y（保持垂直位置正确）
            );
        }

        private void InitializeTimers()
        {
            // 动画计时器
            _animationTimer.Interval = 10; // 毫秒
            _animationTimer.Tick += AnimationTimer_Tick;

            // 关闭计时器
            _closeTimer.Interval = ClientUtil.tipsTime * 1000;
            _closeTimer.Tick += (s, e) => StartCloseAnimation();
        }

        // Load - 开始弹出动画
        private void Frm_Notice_Load(object sender, EventArgs e)
        {
            // 发声提示
            System.Media.SystemSounds.Beep.Play();

            // 启动弹出动画
            _animationTimer.Start();
        }

        // 弹出动画逻辑
        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            // 检查当前位置是否大于目标位置（向左移动）
            if (this.Location.X > _targetX)
            {
                // 若 当前X - 步长 < 目标位置，则取目标位置
                int newX = Math.Max(this.Location.X - AnimationStep, _targetX);

                this.Location = new Point(newX, this.Location.Y); // 仅左移，Y保持不变

            }
            else
            {
                _animationTimer.Stop();
                // The display time counts from when the window stops at its target, not from Load.
                _closeTimer.Start(); // 启动关闭计时器
            }
        }

        // 开始关闭动画
        private void StartCloseAnimation()
        {
            _closeTimer.Stop();
            // Swapping handlers on the shared timer means a click during the slide in reverses
            // from the current position, and the close timer never starts.
            _animationTimer.Tick -= AnimationTimer_Tick; // 移除旧事件处理
            _animationTimer.Tick += CloseAnimationTimer_Tick; // 添加关闭动画事件
            _animationTimer.Start();
        }

        // 关闭动画逻辑
        private void CloseAnimationTimer_Tick(object sender, EventArgs e)
        {
            // 向右移动到屏幕外
            if (this.Location.X < Screen.PrimaryScreen.WorkingArea.Right + MarginRight)
            {
                // This branch has no clamp, so a slide out that starts from a partial position can
                // pass the edge by less than one step before the window closes.
                this.Location = new Point(
                    this.Location.X + AnimationStep,
                    this.Location.Y
                );
            }
            else
            {
                _animationTimer.Stop();
                this.Close();
            }
        }

        // 手动关闭事件
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Runs for clicks on the form and, through the constructor's handler, for clicks on
            // the label that covers it.
            base.OnMouseClick(e);
            StartCloseAnimation();
        }

        // 静态方法：显示通知（方便调用）
        public static void ShowNotification(string message = null)
        {
            Frm_Notice notice = new Frm_Notice();
            // A null message gets a default text, and Show raises Load, which beeps and starts the
            // slide in.
            notice.lb_message.Text = message ?? "您有新的消息";
            notice.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
