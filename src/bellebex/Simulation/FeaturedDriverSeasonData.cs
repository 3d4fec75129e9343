namespace bellebex.simulation
{
    /// <summary>
    /// One featured driver's season stats as the driver panel shows them.
    /// </summary>
    public class FeaturedDriverSeasonData
    {
        public string CarNum;
        public string Name;
        public string Attr1;
        public string Val1;
        public string Attr2;
        public string Val2;
    }
}
