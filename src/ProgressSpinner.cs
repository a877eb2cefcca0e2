/*
 * Draws one square of a knight's-tour board as a Canvas: an image plus a rectangle whose colour
 * and opacity show the square's state. SpinnerPalette builds the colours from the phone theme
 * resources. SpinnerBase holds the grid position and the front/lastEquippedFront state.
 * ProgressSpinner turns Kind and Mark changes into those two fields through paintState and
 * repaints. eatThis plays a storyboard that shrinks and spins the rectangle, and its completion
 * handler restores the size saved by setSize. paintRelativeToEquippedFront reads frontRect without
 * a null check, so the constructor builds the rectangle before the first paint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Text;


namespace App
{
    /// <summary>
    /// Each colour role holds two entries. The painting code uses eatenColor[0] when front is 0 and
    /// eatenColor[1] otherwise. The constructor reads Application.Current.Resources, so application
    /// resources must be loaded before any spinner is built.
    /// </summary>
    public sealed class SpinnerPalette {

        public Color[] frontColor;

        public Color[] backColor;

        public Color[] eatenColor;

        public Color[] backboardColor;

        public SpinnerPalette() {
            frontColor = new Color[2];
            backColor = new Color[2];
            eatenColor = new Color[2];
            backboardColor = new Color[2];
            

            frontColor[0] = Color.FromArgb(255, 255, 255, 255);
            frontColor[1] = Color.FromArgb(255, 255, 255, 255);

            backColor[0] = (Color)Application.Current.Resources["PhoneBackgroundColor"];
            backColor[1] = (Color)Application.Current.Resources["PhoneAccentColor"];

            // An accent brighter than 100 is darkened by (brightness / 100) * (brightness - 100),
            // so the further it is over 100, the larger the amount.
            if (ColorMath.GetBrightness(backColor[1]) > 100) {
                backColor[1] = ColorMath.AdjustDark(backColor[1], (byte)((ColorMath.GetBrightness(backColor[1]) / 100) * (ColorMath.GetBrightness(backColor[1]) - 100)));
            }
            // A background darker than 128 is brightened by 100 - brightness * 100 / 256. For
            // example, brightness 0 gives 100 and brightness 64 gives 75.
            if (ColorMath.GetBrightness(backColor[0]) < 128) {
                backColor[0] = ColorMath.AdjustBright(backColor[0], (byte)(100 - (ColorMath.GetBrightness(backColor[0]) * 100 / 256)));
            }


            eatenColor[1] = (Color)Application.Current.Resources["PhoneAccentColor"];
            // Color is a struct, but an array element is a variable, so this changes the alpha of
            // the stored colour itself.
            eatenColor[1].A = 198;
            eatenColor[0] = Color.FromArgb(200, 128, 128, 128);

            backboardColor[0] = Color.FromArgb(50, 255, 255, 255);
            backboardColor[1] = Color.FromArgb(50, 128, 128, 128);

        }


    }


    /// <summary>
    /// Canvas base that holds a cell's grid position and display state. Its virtual hooks do
    /// nothing unless overridden.
    /// </summary>
    public class SpinnerBase : Canvas
    {
        public int row;

        public int column;

        public int storedFront;

        public double ownerActualWidth;
        public double ownerActualHeight;

        /// <summary>
        /// In ProgressSpinner painting, 0 hides the image and any other value shows it.
        /// </summary>
        public int lastEquippedFront;

        // back: -1, first: 0, second: 1
        public int front;

        public double TranslationX;
        public double TranslationY;

        public SpinnerBase()
            : base()
        {
            ownerActualWidth = 0;
            ownerActualHeight = 0;
            lastEquippedFront = 0;
            front = -1;
        }

        public virtual void initialize()
        {
            // Falls back to 1 when the setting has never been stored, then repaints.
            storedFront = IsolatedStorageExtensions.GetValue<int>(IsolatedStorageSettings.ApplicationSettings, "lastEquippedFront", 1);
            paintRelativeToEquippedFront();
        }

        public virtual void resetObjectReferences()
        {
        }

        public virtual void paintRelativeToEquippedFront()
        {
        }

        public virtual void setSize(double s) { }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // For row 3, column 4 this gives "3n4".
            sb.AppendFormat("{0}n{1}", row, column);
            return sb.ToString();
        }
    }

    /// <summary>
    /// A board square that maps Kind/Mark state to the fill and opacity of frontRect and to the
    /// image's visibility.
    /// </summary>
    public sealed class ProgressSpinner : SpinnerBase
    {
        private SpinnerPalette colorSet;
        public Image img;
        public Rectangle frontRect;

        public int flyToBackBoard;
        private Storyboard blackSB;
        DoubleAnimation blackW;
        DoubleAnimation blackH;
        DoubleAnimation blackRotate;
        /// <summary>
        /// Set to 1 by eatThis and cleared by resetStyleProperties and resetObjectReferences.
        /// </summary>
        public int eatenEnlargeEnabled;
        /// <summary>
        /// Side length that the rectangle returns to after the shrink animation ends or is stopped.
        /// </summary>
        double currW;

        // the knight's tour: Kind -1 not a cell, 0 normal, 1 finish; Mark 0 free, 1 visited, 2 current
        private int kind;
        private int ownKind;
        public int Mark;
        public int Status;

        public int Row
        {
            get { return row; }
        }

        public int Column
        {
            get { return column; }
        }

        public int Kind
        {
            get { return kind; }
            // Unlike SetKind, this leaves ownKind unchanged, so SetCurrent can still restore the
            // square's original kind.
            set
            {
                kind = value;
                paintState();
            }
        }

        /// <summary>
        /// Keeps the square's own kind so that a finish square cleared by SetVisited becomes the
        /// finish again when it is current.
        /// </summary>
        public void SetKind(int value)
        {
            ownKind = value;
            Kind = value;
        }

        public void SetNotCell()
        {
            SetKind(-1);
        }

        public void SetFree()
        {
            Mark = 0;
            paintState();
        }

        // a finish square that the knight leaves counts no more as the finish
        public void SetVisited()
        {
            Mark = 1;
            if (kind == 1)
            {
                kind = 0;
            }
            paintState();
        }

        public void SetCurrent()
        {
            Mark = 2;
            // Restores the kind from SetKind, undoing any change SetVisited made.
            kind = ownKind;
            paintState();
        }

        public void ResetStatus()
        {
            Status = 0;
        }

        /// <summary>
        /// Examples: a free finish square gets front 1 and a hidden image, so the accent fill shows
        /// at 0.8 opacity. A visited normal square gets front 0, a grey fill and 0.5 opacity. A
        /// free normal square gets front -1 and is fully transparent. Only the current square shows
        /// the image.
        /// </summary>
        void paintState()
        {
            Visibility = kind == -1 ? Visibility.Collapsed : Visibility.Visible;
            front = kind == 1 ? 1 : (Mark == 0 ? -1 : 0);
            lastEquippedFront = Mark == 2 ? 2 : 0;
            paintRelativeToEquippedFront();
        }

        public ProgressSpinner(int row, int column)
        {
            this.row = row;
            this.column = column;
            colorSet = new SpinnerPalette();
            front = -1;
            lastEquippedFront = 0;
            // A transparent brush rather than no brush keeps the whole canvas area hit-testable.
            this.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            flyToBackBoard = 0;

            // The rectangle is added to Children first and the image second, so the image is drawn
            // above it. The rectangle must exist before the paint call.
            initializeEatenAnimation();
            createImage();
            paintRelativeToEquippedFront();
        }

        /// <summary>
        /// The image takes two thirds of the size and is centred by margin; for size 90 the image
        /// is 60 and the margin is 15. The rectangle is one unit smaller and offset by one, and its
        /// side is stored in currW.
        /// </summary>
        public override void setSize(double size)
        {
            Width = size;
            Height = size;

            double imgSize = size / 1.5;
            double imgMargin = (size - imgSize) / 2.0;
            img.Width = imgSize;
            img.Height = imgSize;
            img.Margin = new Thickness(imgMargin, imgMargin, 0, 0);
            img.VerticalAlignment = VerticalAlignment.Center;
            img.HorizontalAlignment = HorizontalAlignment.Center;


            // frontRect
            currW = frontRect.Width = size - 1;
            frontRect.Height = size - 1;
            frontRect.Margin = new Thickness(1, 1, 0, 0);
            currW = frontRect.Height;
        }

        /// <summary>
        /// Detaches both children and drops the animation objects. After this the completion
        /// handler does nothing, because frontRect is null.
        /// </summary>
        public override void resetObjectReferences()
        {
            img = null;
            frontRect = null;
            Children.Clear();
            blackH = null;
            blackW = null;
            blackRotate = null;
            blackSB = null;
            eatenEnlargeEnabled = 0;
            base.resetObjectReferences();
        }

        public void resetStyleProperties()
        {
            front = -1;
            lastEquippedFront = 0;
            eatenEnlargeEnabled = 0;
            flyToBackBoard = 0;
            paintRelativeToEquippedFront();
        }

        public void equipThis(int origin)
        {
            front = origin;
            paintRelativeToEquippedFront();
        }

        /// <summary>
        /// Shrinks the rectangle from its laid-out size to zero while rotating it 0 to 270 degrees
        /// over one second. The rotation centre is set to the middle so it spins in place. Actual
        /// sizes are only meaningful after layout, and currW is taken from them for the restore.
        /// </summary>
        public void eatThis()
        {
            eatenEnlargeEnabled = 1;
            front = -1;
            lastEquippedFront = 0;
            if (img != null)
            {
                img.Visibility = Visibility.Collapsed;
            }
            flyToBackBoard = 0;

            currW = frontRect.ActualHeight;

            blackH.From = frontRect.ActualHeight;
            blackH.To = 0;

            blackW.From = frontRect.ActualWidth;
            blackW.To = 0;


            (frontRect.RenderTransform as RotateTransform).Angle = 0;
            (frontRect.RenderTransform as RotateTransform).CenterX = frontRect.ActualWidth / 2.0;
            (frontRect.RenderTransform as RotateTransform).CenterY = frontRect.ActualHeight / 2.0;

            blackSB.Begin();
        }

        /// <summary>
        /// Hides only the image; front and the rectangle stay as they are.
        /// </summary>
        public void resetEatenSize()
        {
            lastEquippedFront = 0;
            paintRelativeToEquippedFront();
        }

        /// <summary>
        /// Shows the image and makes sure the rectangle is visible, using the half-opacity look
        /// when it was hidden.
        /// </summary>
        public void forceEquip()
        {
            lastEquippedFront = 2;
            if (front == -1)
            {
                front = 0;
            }
            paintRelativeToEquippedFront();
        }

        /// <summary>
        /// Records the flag only for a square that is showing a front, then repaints.
        /// </summary>
        public void flipFront(bool rollFront)
        {
            if (front != -1)
            {
                flyToBackBoard = rollFront ? 1 : 0;
            }
            paintRelativeToEquippedFront();
        }

        public override void paintRelativeToEquippedFront()
        {
            if (img != null)
            {
                if (lastEquippedFront == 0)
                {
                    img.Visibility = Visibility.Collapsed;
                }
                else
                {
                    img.Visibility = Visibility.Visible;
                }
            }

            // front -1 also selects entry 1, but the opacity below hides it.
            frontRect.Fill = new SolidColorBrush(colorSet.eatenColor[front == 0 ? 0 : 1]);

            if (front >= 0)
            {
                frontRect.Opacity = (front == 0) ? 0.5 : 0.8;
            }
            else
            {
                frontRect.Opacity = 0.0;
            }
        }

        void createImage()
        {
            img = new Image();
            img.HorizontalAlignment = HorizontalAlignment.Center;
            img.VerticalAlignment = VerticalAlignment.Center;
            img.Source = App2.Images.LoadImage("Assets/monkey_normal.png");
            Children.Add(img);
        }

        /// <summary>
        /// Each cell's rectangle gets a name from its position, for example "blackRT3x4". The From
        /// values of 100 are replaced by the actual sizes in eatThis before every run.
        /// </summary>
        void initializeEatenAnimation()
        {
            // blackRect
            frontRect = new Rectangle();
            StringBuilder sbb = new StringBuilder();
            sbb.AppendFormat("blackRT{0}x{1}", row, column);
            frontRect.Name = sbb.ToString();

            RotateTransform rtf = new RotateTransform();
            frontRect.RenderTransform = rtf;

            blackW = new DoubleAnimation();
            blackW.From = 100.0;
            blackW.To = 0;
            blackW.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
            blackW.AutoReverse = false;

            
            blackH = new DoubleAnimation();
            blackH.From = 100.0;
            blackH.To = 0.0;
            blackH.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
            blackH.AutoReverse = false;
            

            blackRotate = new DoubleAnimation();
            blackRotate.From = 0;
            blackRotate.To = 270;
            blackRotate.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
            blackRotate.AutoReverse = false;

            blackSB = new Storyboard();
            blackSB.Children.Add(blackW);
            Storyboard.SetTarget(blackW, frontRect);
            Storyboard.SetTargetProperty(blackW, new PropertyPath(FrameworkElement.WidthProperty));

            blackSB.Children.Add(blackH);
            Storyboard.SetTarget(blackH, frontRect);
            Storyboard.SetTargetProperty(blackH, new PropertyPath(FrameworkElement.HeightProperty));

            blackSB.Children.Add(blackRotate);
            Storyboard.SetTarget(blackRotate, rtf);
            Storyboard.SetTargetProperty(blackRotate, new PropertyPath(RotateTransform.AngleProperty));

            blackSB.Completed += new EventHandler(blackSB_Completed);

            Children.Add(frontRect);
        }

        /// <summary>
        /// Stopping the storyboard releases the animated Width, Height and Angle, so the values set
        /// next take effect. resetStyleProperties then sets front to -1, which leaves the restored
        /// rectangle transparent.
        /// </summary>
        void blackSB_Completed(object sender, EventArgs e)
        {
            if (frontRect != null)
            {
                blackSB.Stop();
                frontRect.Width = currW;
                frontRect.Height = currW;
                frontRect.Margin = new Thickness(1, 1, 0, 0);
                (frontRect.RenderTransform as RotateTransform).Angle = 0;
                (frontRect.RenderTransform as RotateTransform).CenterX = 0;
                (frontRect.RenderTransform as RotateTransform).CenterY = 0;

                resetStyleProperties();
            }
        }

        /// <summary>
        /// Does the same restore as the completion handler, but can be called at any time to cancel
        /// an animation in progress.
        /// </summary>
        public void stopAndReset()
        {
            blackSB.Stop();

            if (frontRect != null)
            {
                frontRect.Width = currW;
                frontRect.Height = currW;
                frontRect.Margin = new Thickness(1, 1, 0, 0);
                (frontRect.RenderTransform as RotateTransform).Angle = 0;
                (frontRect.RenderTransform as RotateTransform).CenterX = 0;
                (frontRect.RenderTransform as RotateTransform).CenterY = 0;

                resetStyleProperties();
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // For row 3, column 4 this gives "FolderCounter_3n4".
            sb.AppendFormat("FolderCounter_{0}n{1}", row, column);
            return sb.ToString();
        }


    }




}
