/*
 * Runs a quick-answer countdown on a maximized topmost window. A Windows Forms timer ticks once a
 * second, steps timerCount down from 5, swaps the countdown image in qdImg and hides the window at
 * zero. Showing the window restarts the countdown through Window_IsVisibleChanged. Hiding it,
 * whether by timeout, a click on the image or an outside call, stops the timer, clears the result
 * area and closes the voting device. SetStu ends the countdown early and slides the named student
 * into gridBottom with a bouncing animation.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using System.Windows.Media.Animation;
using TraceBoard.Models.Preview.WPF.Pages.Forms.V26.Controls;
using System.Windows.Forms;
using TraceBoard.Vote;
using System.Drawing;
using System.Windows.Interop;

namespace TraceBoard.Models.Preview.WPF.Pages.Forms.V26
{
    /// <summary>
    /// PreemptiveAnswer.xaml 的交互逻辑
    /// </summary>
    public partial class PreemptiveAnswer : PreviewFormBase
    {
        /// <summary>
        /// A Windows Forms timer, so Tick is raised on the thread that runs the message loop.
        /// </summary>
        private Timer timer = new Timer();
        /// <summary>
        /// Seconds left in the countdown; it is reset to 5 whenever a countdown starts or ends.
        /// </summary>
        private int timerCount = 5;
        public PreemptiveAnswer()
        {
            InitializeComponent();
            timer.Interval = 1000;
            // Enabled here, so ticks begin as soon as the window is constructed, before it is ever
            // shown.
            timer.Enabled = true;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            this.WindowState = System.Windows.WindowState.Maximized;
            // Limits size to the primary screen's working area, so the maximized window does not
            // grow past it.
            this.MaxWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            this.MaxHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            this.Topmost = true;
        }


        public void ShowData()
        {
            // Restarts the countdown from 5 with an empty image; qdImg stays blank until the first
            // tick shows the image for 4.
            this.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate()
            {
                gridBottom.Children.Clear();
                qdImg.Source = null;
                timerCount = 5;
                timer.Start();
            }));
        }

        public void SetStu(string stuname)
        {
            
            this.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate()
            {
                // Stopping first keeps a pending tick from hiding the window or swapping the image
                // while the winner is shown.
                timer.Stop();
                timerCount = 5;
                qdImg.Source = null;
                VoteOperator.Instance.CloseDevice();
                PreemptiveAnswerStudent wordl = new PreemptiveAnswerStudent();
                wordl.SetName(stuname);
                TranslateTransform transform = new TranslateTransform();
                // Slides the name from x equal to the window's Width to x = 10 over 3 seconds,
                // bouncing three times before it settles.
                transform.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation
                {
                    EasingFunction = new BounceEase { Bounces = 3, Bounciness = 2 },
                    From = this.Width,
                    To = 10,
                    Duration = new Duration(TimeSpan.FromMilliseconds(3000))
                });
                wordl.SetValue(UIElement.RenderTransformProperty, transform);
                gridBottom.Children.Clear();
                gridBottom.Children.Add(wordl);
            }));
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hide() and a click on the image both set Visibility to Hidden, so this branch does
            // the cleanup for the timeout, the click and any outside hide.
            if (this.Visibility == System.Windows.Visibility.Hidden)
            {
                VoteOperator.Instance.CloseDevice();
                timer.Stop();
                gridBottom.Children.Clear();
            }
            else
            {
                // Worked trace: count 5 shows image 5, the next ticks show 4, 3, 2 and 1, and the
                // fifth tick reaches 0 and hides the window, about five seconds in all.
                qdImg.Source = Utilty.Instance.BitmapToImageSource(PreviewResource.qiangda5);
                timerCount = 5;
                timer.Start();
            }
        }

        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate()
            {
                // The decrement happens before the checks, so a countdown started at 5 first
                // displays 4 on this path.
                timerCount--;
                if (timerCount == 0)
                {
                    timerCount = 5;
                    timer.Stop();
                    qdImg.Source = null;
                    VoteOperator.Instance.CloseDevice();
                    // Hide sets Visibility to Hidden, which raises Window_IsVisibleChanged and
                    // runs its cleanup.
                    this.Hide();
                }
                else
                {
                    Bitmap bit = null;
                    if (timerCount == 5)
                    {
                        bit = PreviewResource.qiangda5;

                    }
                    else if (timerCount == 4)
                    {
                        bit = PreviewResource.qiangda4;
                    }
                    else if (timerCount == 3)
                    {
                        bit = PreviewResource.qiangda3;
                    }
                    else if (timerCount == 2)
                    {
                        bit = PreviewResource.qiangda2;
                    }
                    else if (timerCount == 1)
                    {
                        bit = PreviewResource.qiangda1;
                    }
                    qdImg.Source = Utilty.Instance.BitmapToImageSource(bit);
                }
            })); 
        }

        private void PreviewFormBase_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
