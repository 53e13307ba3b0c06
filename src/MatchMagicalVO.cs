/*
 * Holds sign_status, worship integers, last_champ, a MatchMagicalWchamp list and lefttime.
 */
using System.Collections.Generic;

public class MatchMagicalVO
{
    public int sign_status;
    public List<int> worship;
    public MatchMagicalLastChamp last_champ;
    public List<MatchMagicalWchamp> wchamp;
    public int lefttime;
}
