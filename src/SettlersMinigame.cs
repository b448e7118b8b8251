/*
 * A resource-trading minigame in which buttons roll for resources or spend them on settlements,
 * roads and cards. Each settlement or road bought activates the next hidden object in its list and
 * removes it from the list, so the list counts track what is left. Both rolling and buying
 * settlements depend on those counts. After every press, if exactly three resources are at 6, the
 * screen glitches, this component is removed and ticket 10 is checked.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettlersMinigame : MonoBehaviour 
{
    private enum Resource
    {
        Wood,
        Brick,
        Wheat,
        Sheep,
        Ore
    }

    private Dictionary<Resource, int> resources = new Dictionary<Resource, int>
    {
        { Resource.Wood, 10 },
        { Resource.Brick, 0 },
        { Resource.Wheat, 2 },
        { Resource.Sheep, 2 },
        { Resource.Ore, 0 }
    };

    [SerializeField]
    private List<GameObject> roads = new List<GameObject>();

    [SerializeField]
    private List<GameObject> settlements = new List<GameObject>();

    private void Awake()
    {
        // All settlements and roads start hidden and appear one at a time from the front of their
        // lists as they are bought.
        foreach (GameObject go in settlements)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roads)
        {
            go.SetActive(false);
        }

        // Changing each resource by zero writes its starting value to its label; the loop covers
        // enum values 0 to 4, Wood to Ore.
        for (int i = 0; i < (int)Resource.Ore + 1; ++i)
        {
            ChangeResource((Resource)i, 0);
        }
    }

    private void OnButtonPress(GameObject button)
    {
        switch (button.name)
        {
            case "RollButton":

                // The payout depends on how many settlements are left unbought. With two left it
                // gives one brick, with one left a mixed handful, and with none left two of each
                // resource except wood. Any other count gives nothing.
                switch (settlements.Count)
                {
                    case 2:
                        ChangeResource(Resource.Brick, 1);
                        break;
                    case 1:
                        ChangeResource(Resource.Sheep, 1);
                        ChangeResource(Resource.Ore, 1);
                        ChangeResource(Resource.Wheat, 1);
                        ChangeResource(Resource.Brick, 2);
                        break;
                    case 0:
                        ChangeResource(Resource.Brick, 2);
                        ChangeResource(Resource.Ore, 2);
                        ChangeResource(Resource.Wheat, 2);
                        ChangeResource(Resource.Sheep, 2);
                        break;
                }

                break;

            case "BuySettlement":
                if (resources[Resource.Wood] > 0 && resources[Resource.Brick] > 0 && resources[Resource.Wheat] > 0 && resources[Resource.Sheep] > 0)
                {
                    // The first settlement needs fewer than four roads left unbought; the second
                    // needs no roads left.
                    if (roads.Count < 4 && settlements.Count == 2)
                    {
                        settlements[0].SetActive(true);
                        settlements.RemoveAt(0);
                        ChangeResource(Resource.Brick, -1);
                        ChangeResource(Resource.Wood, -1);
                        ChangeResource(Resource.Sheep, -1);
                        ChangeResource(Resource.Wheat, -1);
                    }
                    else if (roads.Count == 0 && settlements.Count == 1)
                    {
                        settlements[0].SetActive(true);
                        settlements.RemoveAt(0);
                        ChangeResource(Resource.Brick, -1);
                        ChangeResource(Resource.Wood, -1);
                        ChangeResource(Resource.Sheep, -1);
                        ChangeResource(Resource.Wheat, -1);
                    }
                }
                break;

            case "BuyRoad":
                if (resources[Resource.Wood] > 0 && resources[Resource.Brick] > 0 && roads.Count > 0)
                {
                    roads[0].SetActive(true);
                    roads.RemoveAt(0);
                    ChangeResource(Resource.Brick, -1);
                    ChangeResource(Resource.Wood, -1);
                }
                break;

            case "BuyCard":
                // A card costs one sheep, one ore and one wheat and gives nothing back, so buying
                // one only lowers those counts.
                if (resources[Resource.Sheep] > 0 && resources[Resource.Ore] > 0 && resources[Resource.Wheat] > 0)
                {
                    ChangeResource(Resource.Ore, -1);
                    ChangeResource(Resource.Sheep, -1);
                    ChangeResource(Resource.Wheat, -1);
                }
                break;
        }

        // Exactly three resources must sit at 6 at once. A fourth at 6 makes resourcesAtSix 4 and
        // does not count.
        int resourcesAtSix = 0;
        for (int i = 0; i < 5; ++i)
        {
            if (resources[(Resource)i] == 6)
                resourcesAtSix++;
        }
        if (resourcesAtSix == 3)
        {
            ScreenEffects.instance.Glitch(0.25f, true);

            // Only this component is destroyed, so presses stop being handled here while the shown
            // objects and labels stay.
            Destroy(this);

            TicketManager.instance.CheckFindTicket(10);
        }
    }

    private void ChangeResource(Resource r, int amount)
    {
        // No lower bound is applied here. Every spending case above checks that each cost resource
        // is above zero first; for example, the starting 10 wood allows ten spends.
        resources[r] += amount;

        // Each resource needs a child named after it in lower case, such as "wood", that holds a
        // PITextMesh.
        PITextMesh pt = transform.FindChild(r.ToString().ToLower()).GetComponent<PITextMesh>();
        // A count of exactly 6 is wrapped in red color tags, as in "Brick: <color=red>6</color>",
        // marking the values that count toward the win.
        pt.Text = r.ToString() + ": " + (resources[r] == 6 ? "<color=red>" : string.Empty) + resources[r] + (resources[r] == 6 ? "</color>" : string.Empty);
    }
}
