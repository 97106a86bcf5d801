namespace Vernost
{
    partial class FormWindowThumbnail
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormWindowThumbnail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormWindowThumbnail";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FormWindowThumbnail";
            this.TopMost = true;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormWindowThumbnail_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormWindowThumbnail_MouseDown);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
