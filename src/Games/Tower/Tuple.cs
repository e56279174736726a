/*
 * Generic immutable pair whose two values are set only by the constructor.
 */
namespace H.Games.Tower
{
	public class Tuple<T1, T2>
	{
		public T1 first { get; private set; }
		public T2 second { get; private set; }

		public Tuple(T1 first, T2 second)
		{
			this.first = first;
			this.second = second;
		}
	}
}
