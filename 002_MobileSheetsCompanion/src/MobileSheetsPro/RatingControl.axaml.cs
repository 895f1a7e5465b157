/*
 * A star-rating control: a click sets the integer Progress from its horizontal position, and
 * clicking the rating already set clears it to 0. Press stores the start point, and release
 * computes a rating only if the pointer barely moved. The star shape is exposed both as a static
 * geometry and as a "StarPath" resource for the XAML to draw with.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Media;

namespace MobileSheetsPro;

public partial class RatingControl : UserControl
{
    // Define a static readonly PathGeometry for the full unfilled star
    public static readonly PathGeometry StarGeometry = PathGeometry.Parse("M12,17.27L18.18,21L16.54,13.97L22,9.24L14.81,8.62L12,2L9.19,8.62L2,9.24L7.46,13.97L5.82,21L12,17.27Z");

    // Dependency property for the Stars
    public static readonly StyledProperty<List<string>> StarsProperty =
        AvaloniaProperty.Register<RatingControl, List<string>>(nameof(Stars), defaultValue: null);

    // Dependency property for the Progress (filled stars)
    public static readonly StyledProperty<int> ProgressProperty =
        AvaloniaProperty.Register<RatingControl, int>(nameof(Progress), defaultValue: 0);

    /// <summary>
    /// Press position in control coordinates, compared on release to tell a click from a drag.
    /// </summary>
    private Point _startPoint;
    private bool _isClick;

    public List<string> Stars
    {
        get => GetValue(StarsProperty);
        set => SetValue(StarsProperty, value);
    }

    public int Progress
    {
        get => GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }
    
    public RatingControl()
    {
        InitializeComponent();

        PointerPressed += RatingControlOnPointerPressed;
        PointerReleased += RatingControlOnPointerReleased;
        RegisterStarPath();
    }

    private void RatingControlOnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        _startPoint = e.GetPosition(this);
        _isClick = true;
    }

    /// <summary>
    /// Update progress
    /// </summary>
    private async void RatingControlOnPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (_isClick)
        {
            var endPoint = e.GetPosition(this);
            // A release more than 10 units from the press point counts as a drag and leaves
            // Progress unchanged.
            if (Point.Distance(_startPoint, endPoint) <= 10) // Click threshold
            {
                var point = e.GetPosition(this);
                double width = this.Bounds.Width;
                double height = this.Bounds.Height;
                double percentage = point.X / width;
                // Maps X across the width onto 1 to 7: X=0 gives round(0)+1=1, half the width
                // gives round(3)+1=4, the full width gives 7.
                int newValue = (int)Math.Round(percentage * 6) + 1;

                // Clicking the current rating again turns it off.
                if (Progress == newValue)
                {
                    newValue = 0;
                }
                
                Progress = newValue;
            }
        }
    }

    /// <summary>
    /// star graphic
    /// </summary>
    private void RegisterStarPath()
    {
        string pathData = "M12,17.27L18.18,21L16.54,13.97L22,9.24L14.81,8.62L12,2L9.19,8.62L2,9.24L7.46,13.97L5.82,21L12,17.27Z";
        // Stored in this control's own resources so its XAML can reference the geometry by key;
        // the constructor calls this after InitializeComponent.
        Resources["StarPath"] = PathGeometry.Parse(pathData);
    }
}
