namespace Vernost
{
    partial class MainWindow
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
            this.components = new System.ComponentModel.Container();
            this.ButtonField = new System.Windows.Forms.Button();
            this.ButtonStart = new System.Windows.Forms.Button();
            this.LabelCountGame = new System.Windows.Forms.Label();
            this.NumericCountGame = new System.Windows.Forms.NumericUpDown();
            this.LabelCriteria = new System.Windows.Forms.Label();
            this.ComboCriteria = new System.Windows.Forms.ComboBox();
            this.CheckFonMode = new System.Windows.Forms.CheckBox();
            this.CheckShowGameField = new System.Windows.Forms.CheckBox();
            this.LabelPercent = new System.Windows.Forms.Label();
            this.NumericPercent = new System.Windows.Forms.NumericUpDown();
            this.LabelCoordX = new System.Windows.Forms.Label();
            this.NumericCoordX = new System.Windows.Forms.NumericUpDown();
            this.LabelCoordY = new System.Windows.Forms.Label();
            this.NumericCoordY = new System.Windows.Forms.NumericUpDown();
            this.LabelOpacity = new System.Windows.Forms.Label();
            this.NumericOpacity = new System.Windows.Forms.NumericUpDown();
            this.CheckPKoff = new System.Windows.Forms.CheckBox();
            this.CheckBoxTopMost = new System.Windows.Forms.CheckBox();
            this.BotTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.NumericCountGame)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericPercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericCoordX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericCoordY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericOpacity)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonField
            // 
            this.ButtonField.Location = new System.Drawing.Point(12, 12);
            this.ButtonField.Name = "ButtonField";
            this.ButtonField.Size = new System.Drawing.Size(125, 23);
            this.ButtonField.TabIndex = 0;
            this.ButtonField.Text = "Игровое поле";
            this.ButtonField.UseVisualStyleBackColor = true;
            this.ButtonField.Click += new System.EventHandler(this.ButtonField_Click);
            // 
            // ButtonStart
            // 
            this.ButtonStart.Location = new System.Drawing.Point(147, 12);
            this.ButtonStart.Name = "ButtonStart";
            this.ButtonStart.Size = new System.Drawing.Size(125, 23);
            this.ButtonStart.TabIndex = 1;
            this.ButtonStart.Text = "Старт";
            this.ButtonStart.UseVisualStyleBackColor = true;
            this.ButtonStart.Click += new System.EventHandler(this.ButtonStart_Click);
            // 
            // LabelCountGame
            // 
            this.LabelCountGame.AutoSize = true;
            this.LabelCountGame.Location = new System.Drawing.Point(12, 49);
            this.LabelCountGame.Name = "LabelCountGame";
            this.LabelCountGame.Size = new System.Drawing.Size(84, 13);
            this.LabelCountGame.TabIndex = 2;
            this.LabelCountGame.Text = "Количество игр";
            // 
            // NumericCountGame
            // 
            this.NumericCountGame.Location = new System.Drawing.Point(172, 47);
            this.NumericCountGame.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.NumericCountGame.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumericCountGame.Name = "NumericCountGame";
            this.NumericCountGame.Size = new System.Drawing.Size(100, 20);
            this.NumericCountGame.TabIndex = 3;
            this.NumericCountGame.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // LabelCriteria
            // 
            this.LabelCriteria.AutoSize = true;
            this.LabelCriteria.Location = new System.Drawing.Point(12, 75);
            this.LabelCriteria.Name = "LabelCriteria";
            this.LabelCriteria.Size = new System.Drawing.Size(78, 13);
            this.LabelCriteria.TabIndex = 4;
            this.LabelCriteria.Text = "Критерий хода";
            // 
            // ComboCriteria
            // 
            this.ComboCriteria.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboCriteria.FormattingEnabled = true;
            this.ComboCriteria.Items.AddRange(new object[] {
            "Наибольшее кол-во исчезающих элементов",
            "Наиболее длинная комбинация",
            "Указанный элемент",
            "Наличие пересечения линий",
            "Самый нижний ход"});
            this.ComboCriteria.Location = new System.Drawing.Point(12, 93);
            this.ComboCriteria.Name = "ComboCriteria";
            this.ComboCriteria.Size = new System.Drawing.Size(260, 21);
            this.ComboCriteria.TabIndex = 5;
            // 
            // CheckFonMode
            // 
            this.CheckFonMode.AutoSize = true;
            this.CheckFonMode.Location = new System.Drawing.Point(12, 122);
            this.CheckFonMode.Name = "CheckFonMode";
            this.CheckFonMode.Size = new System.Drawing.Size(102, 17);
            this.CheckFonMode.TabIndex = 6;
            this.CheckFonMode.Text = "Фоновый режим";
            this.CheckFonMode.UseVisualStyleBackColor = true;
            // 
            // CheckShowGameField
            // 
            this.CheckShowGameField.AutoSize = true;
            this.CheckShowGameField.Location = new System.Drawing.Point(12, 145);
            this.CheckShowGameField.Name = "CheckShowGameField";
            this.CheckShowGameField.Size = new System.Drawing.Size(162, 17);
            this.CheckShowGameField.TabIndex = 7;
            this.CheckShowGameField.Text = "Показывать игровое поле";
            this.CheckShowGameField.UseVisualStyleBackColor = true;
            this.CheckShowGameField.CheckedChanged += new System.EventHandler(this.CheckShowGameField_CheckedChanged);
            // 
            // LabelPercent
            // 
            this.LabelPercent.AutoSize = true;
            this.LabelPercent.Location = new System.Drawing.Point(12, 172);
            this.LabelPercent.Name = "LabelPercent";
            this.LabelPercent.Size = new System.Drawing.Size(60, 13);
            this.LabelPercent.TabIndex = 8;
            this.LabelPercent.Text = "Масштаб, %";
            // 
            // NumericPercent
            // 
            this.NumericPercent.Location = new System.Drawing.Point(172, 170);
            this.NumericPercent.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.NumericPercent.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumericPercent.Name = "NumericPercent";
            this.NumericPercent.Size = new System.Drawing.Size(100, 20);
            this.NumericPercent.TabIndex = 9;
            this.NumericPercent.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // LabelCoordX
            // 
            this.LabelCoordX.AutoSize = true;
            this.LabelCoordX.Location = new System.Drawing.Point(12, 198);
            this.LabelCoordX.Name = "LabelCoordX";
            this.LabelCoordX.Size = new System.Drawing.Size(66, 13);
            this.LabelCoordX.TabIndex = 10;
            this.LabelCoordX.Text = "Положение X";
            // 
            // NumericCoordX
            // 
            this.NumericCoordX.Location = new System.Drawing.Point(172, 196);
            this.NumericCoordX.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.NumericCoordX.Name = "NumericCoordX";
            this.NumericCoordX.Size = new System.Drawing.Size(100, 20);
            this.NumericCoordX.TabIndex = 11;
            // 
            // LabelCoordY
            // 
            this.LabelCoordY.AutoSize = true;
            this.LabelCoordY.Location = new System.Drawing.Point(12, 224);
            this.LabelCoordY.Name = "LabelCoordY";
            this.LabelCoordY.Size = new System.Drawing.Size(66, 13);
            this.LabelCoordY.TabIndex = 12;
            this.LabelCoordY.Text = "Положение Y";
            // 
            // NumericCoordY
            // 
            this.NumericCoordY.Location = new System.Drawing.Point(172, 222);
            this.NumericCoordY.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.NumericCoordY.Name = "NumericCoordY";
            this.NumericCoordY.Size = new System.Drawing.Size(100, 20);
            this.NumericCoordY.TabIndex = 13;
            // 
            // LabelOpacity
            // 
            this.LabelOpacity.AutoSize = true;
            this.LabelOpacity.Location = new System.Drawing.Point(12, 250);
            this.LabelOpacity.Name = "LabelOpacity";
            this.LabelOpacity.Size = new System.Drawing.Size(102, 13);
            this.LabelOpacity.TabIndex = 14;
            this.LabelOpacity.Text = "Непрозрачность, %";
            // 
            // NumericOpacity
            // 
            this.NumericOpacity.Location = new System.Drawing.Point(172, 248);
            this.NumericOpacity.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.NumericOpacity.Name = "NumericOpacity";
            this.NumericOpacity.Size = new System.Drawing.Size(100, 20);
            this.NumericOpacity.TabIndex = 15;
            this.NumericOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // CheckPKoff
            // 
            this.CheckPKoff.AutoSize = true;
            this.CheckPKoff.Location = new System.Drawing.Point(12, 276);
            this.CheckPKoff.Name = "CheckPKoff";
            this.CheckPKoff.Size = new System.Drawing.Size(198, 17);
            this.CheckPKoff.TabIndex = 16;
            this.CheckPKoff.Text = "Выключить ПК по окончании игр";
            this.CheckPKoff.UseVisualStyleBackColor = true;
            // 
            // CheckBoxTopMost
            // 
            this.CheckBoxTopMost.AutoSize = true;
            this.CheckBoxTopMost.Location = new System.Drawing.Point(12, 299);
            this.CheckBoxTopMost.Name = "CheckBoxTopMost";
            this.CheckBoxTopMost.Size = new System.Drawing.Size(120, 17);
            this.CheckBoxTopMost.TabIndex = 17;
            this.CheckBoxTopMost.Text = "Поверх всех окон";
            this.CheckBoxTopMost.UseVisualStyleBackColor = true;
            this.CheckBoxTopMost.CheckedChanged += new System.EventHandler(this.CheckBoxTopMost_CheckedChanged);
            // 
            // BotTimer
            // 
            this.BotTimer.Interval = 1000;
            this.BotTimer.Tick += new System.EventHandler(this.BotTimer_Tick);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 326);
            this.Controls.Add(this.CheckBoxTopMost);
            this.Controls.Add(this.CheckPKoff);
            this.Controls.Add(this.NumericOpacity);
            this.Controls.Add(this.LabelOpacity);
            this.Controls.Add(this.NumericCoordY);
            this.Controls.Add(this.LabelCoordY);
            this.Controls.Add(this.NumericCoordX);
            this.Controls.Add(this.LabelCoordX);
            this.Controls.Add(this.NumericPercent);
            this.Controls.Add(this.LabelPercent);
            this.Controls.Add(this.CheckShowGameField);
            this.Controls.Add(this.CheckFonMode);
            this.Controls.Add(this.ComboCriteria);
            this.Controls.Add(this.LabelCriteria);
            this.Controls.Add(this.NumericCountGame);
            this.Controls.Add(this.LabelCountGame);
            this.Controls.Add(this.ButtonStart);
            this.Controls.Add(this.ButtonField);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Vernost";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.NumericCountGame)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericPercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericCoordX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericCoordY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericOpacity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ButtonField;
        private System.Windows.Forms.Button ButtonStart;
        private System.Windows.Forms.Label LabelCountGame;
        private System.Windows.Forms.NumericUpDown NumericCountGame;
        private System.Windows.Forms.Label LabelCriteria;
        private System.Windows.Forms.ComboBox ComboCriteria;
        private System.Windows.Forms.CheckBox CheckFonMode;
        private System.Windows.Forms.CheckBox CheckShowGameField;
        private System.Windows.Forms.Label LabelPercent;
        private System.Windows.Forms.NumericUpDown NumericPercent;
        private System.Windows.Forms.Label LabelCoordX;
        private System.Windows.Forms.NumericUpDown NumericCoordX;
        private System.Windows.Forms.Label LabelCoordY;
        private System.Windows.Forms.NumericUpDown NumericCoordY;
        private System.Windows.Forms.Label LabelOpacity;
        private System.Windows.Forms.NumericUpDown NumericOpacity;
        private System.Windows.Forms.CheckBox CheckPKoff;
        private System.Windows.Forms.CheckBox CheckBoxTopMost;
        private System.Windows.Forms.Timer BotTimer;
    }
}
