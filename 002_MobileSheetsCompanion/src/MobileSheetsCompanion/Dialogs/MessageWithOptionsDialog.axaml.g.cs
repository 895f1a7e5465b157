#pragma warning disable 1591
namespace MobileSheetsCompanion.Dialogs
{
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Interactivity;
    using Avalonia.Markup.Xaml;
    
    
    public partial class MessageWithOptionsDialog : global::Avalonia.Controls.Window
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.Border MessageBorder;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.StackPanel ContentPanel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.TextBlock MessageText;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.CheckBox Option1CheckBox;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.CheckBox Option2CheckBox;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.CheckBox Option3CheckBox;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.CheckBox Option4CheckBox;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.Button OkButton;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        internal global::Avalonia.Controls.Button CancelButton;

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.3.0")]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
                Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
            var NameScope = this.FindNameScope();
            this.MessageBorder = NameScope?.Find<global::Avalonia.Controls.Border>("MainBorder");
            this.ContentPanel = NameScope?.Find<global::Avalonia.Controls.StackPanel>("MainPanel");
            this.MessageText = NameScope?.Find<global::Avalonia.Controls.TextBlock>("MsgTxt");
            this.Option1CheckBox = NameScope?.Find<global::Avalonia.Controls.CheckBox>("CheckBox1");
            this.Option2CheckBox = NameScope?.Find<global::Avalonia.Controls.CheckBox>("CheckBox2");
            this.Option3CheckBox = NameScope?.Find<global::Avalonia.Controls.CheckBox>("CheckBox3");
            this.Option4CheckBox = NameScope?.Find<global::Avalonia.Controls.CheckBox>("CheckBox4");
            this.OkButton = NameScope?.Find<global::Avalonia.Controls.Button>("OkBtn");
            this.CancelButton = NameScope?.Find<global::Avalonia.Controls.Button>("CancelBtn");
        }
    }
}
