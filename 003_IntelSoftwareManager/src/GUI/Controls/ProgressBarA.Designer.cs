namespace Intel.SoftwareManager.GUI.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Custom progress bar.
    /// </summary>
    public sealed class ProgressBarA : UserControl
    {
        private double _value; // Current progress percentage (0 - 100).
        private int _progressBlockWidth; // Width of single progress block.
        private int _progressBlocksDistance; // Distance between progress blocks.
        private Color _borderColor;
        private Color _progressBlockActiveColor;
        private System.ComponentModel.IContainer components;

        #region Constructor
        public ProgressBarA( )
        {
            this.InitializeComponent();
            this.BorderStyle = BorderStyle.None;

            // Activates double buffer
            this.DoubleBuffered = true;

            // Initializes fields' values
            this._value = 0.0;
            this._progressBlockWidth = 4;
            this._progressBlocksDistance = 1;
            this._borderColor = SystemColors.ActiveBorder;
            this._progressBlockActiveColor = Color.Black;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Current progress percentage.
        /// </summary>
        public double ProgressValue
        {
            get
            {
                return this._value;
            }
            set
            {
                // Performs value check
                if ( value < 0.0 )
                {
                    value = 0.0;
                }
                else if ( value > 100.0 )
                {
                    value = 100.0;
                }

                // Sets value
                this._value = value;

                // Refreshes graphical display
                this.Invalidate( );
            }
        }

        /// <summary>
        /// Progress block width.
        /// </summary>
        public int ProgressBlockWidth
        {
            get
            {
                return this._progressBlockWidth;
            }
            set
            {
                this._progressBlockWidth = value;
            }
        }

        /// <summary>
        /// Progress blocks distance.
        /// </summary>
        public int ProgressBlocksDistance
        {
            get
            {
                return this._progressBlocksDistance;
            }
            set
            {
                this._progressBlocksDistance = value;
            }
        }

        /// <summary>
        /// Border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return this._borderColor;
            }
            set
            {
                this._borderColor = value;
            }
        }

        /// <summary>
        /// Active progress block color.
        /// </summary>
        public Color ProgressBlockActiveColor
        {
            get
            {
                return this._progressBlockActiveColor;
            }
            set
            {
                this._progressBlockActiveColor = value;
            }
        }
        #endregion

        #region Methods
        #region Base implementation
        /// <summary>
        /// Custom painting.
        /// </summary>
        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );

            using ( Pen borderPen = new Pen( this._borderColor ) )
            {
                using ( Brush progressBlockBrush = new SolidBrush( this.ForeColor ) )
                {
                    using ( Brush progressBlockActiveBrush = new SolidBrush( this._progressBlockActiveColor ) )
                    {
                        // Draws border
                        Rectangle rect = new Rectangle( 0, 0, this.Width - 1, this.Height - 1 );
                        e.Graphics.DrawRectangle( borderPen, rect );

                        // Performs custom painting
                        rect = new Rectangle( this.Padding.Left, this.Padding.Top, this.Width - this.Padding.Horizontal, this.Height - this.Padding.Vertical );
                        int p, pbw, pbCount, pbMod;
                        Rectangle pbRect, pbLastRect;
                        p = ( Int32 ) ( this._value / 100.0 * rect.Width ) + this._progressBlocksDistance; // Sets progress bar width ( +1 is important!!! )
                        pbw = this._progressBlockWidth + this._progressBlocksDistance; // Width of progress block PLUS distance from next progress block...
                        pbCount = p / pbw; // Counts primary progress blocks ( just add it and forget last block... )
                        pbMod = p - pbCount * pbw; // If this value is greater than 0, there will be last progress block which width isn´t same as primary block.
                        for ( int i = 0; i < pbCount; i++ )
                        {
                            pbRect = new Rectangle( rect.X + i * pbw, rect.Y, this._progressBlockWidth, rect.Height );

                            if ( i < pbCount - 1 )
                            {
                                // Normal progress block
                                e.Graphics.FillRectangle( progressBlockBrush, pbRect );
                            }
                            else
                            {
                                // Last progress block...
                                e.Graphics.FillRectangle( ( this._value < 100.0 && pbMod - this._progressBlocksDistance <= 0 ) ? progressBlockActiveBrush : progressBlockBrush, pbRect );
                            }
                        }

                        if ( pbMod - this._progressBlocksDistance > 0 ) // ...if smaller... it has negative value instead of 0
                        {
                            // If mudul is greater than 0 and there is enough space to let proportional progress block...
                            if ( ( pbCount + 1 ) * pbw < rect.Width )
                            {
                                pbMod = pbw;
                            }
                            else
                            {
                                // Last progress block
                                pbMod = rect.Width - pbCount * pbw + this._progressBlocksDistance;
                            }

                            // Fills the rest of space by drawing last progress block...
                            pbLastRect = new Rectangle( rect.X + pbCount * pbw, rect.Y, pbMod - this._progressBlocksDistance, rect.Height );
                            e.Graphics.FillRectangle( ( this._value < 100.0 ) ? progressBlockActiveBrush : progressBlockBrush, pbLastRect );
                        }
                    }
                }
            }
        }
        #endregion
        #region Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent( )
        {
            this.SuspendLayout( );
            // 
            // ProgressBarA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6.0F, 13.0F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "ProgressBarA";
            this.Size = new System.Drawing.Size( 307, 25 );
            this.ResumeLayout( false );

        }
        #endregion
        #endregion
        #endregion
    }
}
