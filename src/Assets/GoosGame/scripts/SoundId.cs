/// <summary>
/// Sound names, with None meaning no sound; Scenes makes a clip for every other value.
/// </summary>
public enum SoundId
{
    None,
    trig_belltree,
    fx_slurp,
    fx_billiardTap,
    loop_kurbel,
    hit_gummi,
    trig_drumRoll,
    vehic_ballonZu,
    trig_bootPlatz,
    crash_hofall_ph3
}
