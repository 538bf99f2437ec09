/*
 * One row of the ranking list. Initialize shows the zero-based index plus one as the rank, along
 * with the name and height, and tints the background when the entry is the player's own. Create
 * asks the GameRankingMenu found by tag to load the creation at this row's index.
 */
using UnityEngine;

public class CreationInfo : MonoBehaviour {

	[SerializeField]
	private UILabel rank_UILabel = null;	

	[SerializeField]
	private UILabel creationName_UILabel = null;

	[SerializeField]
	private UILabel height_UILabel = null;

	[SerializeField]
	private UILabel nice_UILabel = null;

	[SerializeField]
	private UISprite bg_UISprite = null;

	public int index = 0;

	public void Initialize(int index, string creationName, string height, string nice, bool isMine){

		this.index = index;

		rank_UILabel.text = (index + 1).ToString ();

		creationName_UILabel.text = creationName;

		height_UILabel.text = height;
		
		if (isMine) {

			Color color = new Color(96f / 255f, 181f / 255f, 248f / 255, 156f / 255);

			bg_UISprite.color = color;
		}
	}

	public void Create(){

		GameObject gameRankingMenu = GameObject.FindWithTag("GameRankingMenu");

		gameRankingMenu.GetComponent<GameRankingMenu>().GetOneCreationData(index);
	}

	public void ChangeName(){
		
	}

	//set data for you when in the ranking list.
	public void Initialize_You(int rank, string height, string nice, bool inRankingList){

		// When the player isn't ranked, index keeps its old value and a fixed label replaces the
		// rank number, so Create would use that old index.
		if (inRankingList) {

			index = rank;

			rank_UILabel.text = (index + 1).ToString ();
		}
		else{

			rank_UILabel.text = "未上榜";
		}

		height_UILabel.text = height;
	}
}
