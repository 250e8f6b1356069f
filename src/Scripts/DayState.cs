// The eight states of the village sky, the values of Scene2_InGameManager.dayState: from 0 to
// dayStateLength (7), then back to 0. The sun crosses the sky in the four day states (Enviroment),
// the moon in the four night states; stars and fireworks come with Night1 (dayState > 3).
public static class DayState
{
	public const int Day1 = 0;
	public const int Day2 = 1;
	public const int Day3 = 2;
	public const int Day4 = 3;
	public const int Night1 = 4;
	public const int Night2 = 5;
	public const int Night3 = 6;
	public const int Night4 = 7;
}
