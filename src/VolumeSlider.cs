/// <summary>
/// A volume slider of the sound sliders puzzle; it slides as every BaseSlider does.
/// </summary>
public class VolumeSlider : BaseSlider
{
}
