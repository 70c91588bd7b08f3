/// <summary>
/// Holds only a numeric id, set once by its constructor.
/// </summary>
public class Monster {
	public int id;

	public Monster(int id) {
		this.id = id;
	}
}
