namespace ZalveTec.Databases
{
	/// <summary>
	/// Marks a database that follows changes of the database T.
	/// </summary>
	public interface DatabaseChangedListener<T> where T : CBBaseDatabase
	{
	}
}
