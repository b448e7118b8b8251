/// <summary>
/// A slider of the sound settings; it slides as every BaseSlider does.
/// </summary>
public class VolumeSlider : BaseSlider
{
}
