namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>The description of a robot type in Chinese and in English.</summary>
    class RoboticDescription
    {
        public string Chs { get; set; }

        public string Eng { get; set; }
    }
}
