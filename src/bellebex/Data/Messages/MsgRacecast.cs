namespace BelleBex.Data.Messages
{
    // Container that carries a racecast record as a message body.
    public struct MsgRacecast : IMessageBody
    {
        public readonly Racecast.RacecastRecord rec;

        public MsgRacecast(Racecast.RacecastRecord rec)
        {
            this.rec = rec;
        }
    }
}
