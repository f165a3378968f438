/*
 * An answer option in a dialog graph, holding its display text, the items, unit parameters and
 * gold it requires, an optional character reward and a set of boolean tags. When the node
 * completes, it grants the reward resource and then checks the requirements. It goes to Targets[0]
 * if all are met or Targets[1] if any fails, so an answer needs at least two exits. Its text is
 * exposed for localisation under field f1, and GetFlags packs the tags into one AnswerFlags value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class DialogNodeAnswer : DialogNodeBase
{
    public string Text;

    public List<ItemData> NeedItems;
    public List<NeedUnitParametrs> NeedParametr;
    public int NeedGold;

    /// <summary>
    /// The first two constructors leave this at its default value; OnCompleteNode grants something
    /// only for GOODWILL, INSIGHT and RESOLVE.
    /// </summary>
    public CharacterReward characterReward;

    bool editingFlags;

    bool maxAssigned;

    public bool artefact;
    public bool fight;
    public bool home;
    public bool next;
    public bool random;
    public bool resource;
    public bool scrap;
    public bool equip;
    public bool explore;
    public bool knowledge;
    public bool lore;
    public bool quest;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create the node when reading;
    /// everything starts empty, zero or false.
    /// </summary>
    public DialogNodeAnswer()
    {
        Type = NodeType.Answer;
        Text = string.Empty;
        NeedItems = new List<ItemData>(4);
        NeedParametr = new List<NeedUnitParametrs>(4);
        NeedGold = 0;

        artefact = false;
        fight = false;
        home = false;
        next = false;
        random = false;
        resource = false;
        scrap = false;
        equip = false;
        explore = false;
        knowledge = false;
        lore = false;
        quest = false;
    }

    /// <summary>
    /// Converts another node into an answer: Id, State, Targets and Rect come from it through the
    /// base constructor, while the answer's own data is reset as in the parameterless constructor.
    /// </summary>
    public DialogNodeAnswer(DialogNodeBase node) : base(node)
    {
        Type = NodeType.Answer;
        Text = string.Empty;
        NeedItems = new List<ItemData>(4);
        NeedParametr = new List<NeedUnitParametrs>(4);
        NeedGold = 0;

        artefact = false;
        fight = false;
        home = false;
        next = false;
        random = false;
        resource = false;
        scrap = false;
        equip = false;
        explore = false;
        knowledge = false;
        lore = false;
        quest = false;
    }

    /// <summary>
    /// Copy constructor used by Duplicate; NeedItems and NeedParametr are new lists holding the
    /// source node's entries.
    /// </summary>
    public DialogNodeAnswer(DialogNodeAnswer node) : base(node)
    {
        Type = NodeType.Answer;
        Text = node.Text;
        NeedItems = new List<ItemData>(node.NeedItems);
        NeedParametr = new List<NeedUnitParametrs>(node.NeedParametr);
        NeedGold = node.NeedGold;
        characterReward = node.characterReward;

        artefact = node.artefact;
        fight = node.fight;
        home = node.home;
        next = node.next;
        random = node.random;
        resource = node.resource;
        scrap = node.scrap;
        equip = node.equip;
        explore = node.explore;
        knowledge = node.knowledge;
        lore = node.lore;
        quest = node.quest;
    }

    /// <summary>
    /// Each true tag ORs its bit into the result; with artefact and quest set it returns Artefact |
    /// Quest, and with no tags set it returns 0.
    /// </summary>
    public AnswerFlags GetFlags()
    {
        AnswerFlags flags = 0;

        if (artefact)
        {
            flags |= AnswerFlags.Artefact;
        }

        if (fight)
        {
            flags |= AnswerFlags.Fight;
        }

        if (home)
        {
            flags |= AnswerFlags.Home;
        }

        if (next)
        {
            flags |= AnswerFlags.Next;
        }

        if (random)
        {
            flags |= AnswerFlags.Random;
        }

        if (resource)
        {
            flags |= AnswerFlags.Resource;
        }

        if (scrap)
        {
            flags |= AnswerFlags.Scrap;
        }

        if (equip)
        {
            flags |= AnswerFlags.Equip;
        }

        if (explore)
        {
            flags |= AnswerFlags.Explore;
        }

        if (knowledge)
        {
            flags |= AnswerFlags.Knowledge;
        }

        if (lore)
        {
            flags |= AnswerFlags.Lore;
        }

        if (quest)
        {
            flags |= AnswerFlags.Quest;
        }

        return flags;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeAnswer(this);
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        // The reward is granted before the requirement checks, so it is given whether the answer
        // then takes the first or the second exit.
        switch (characterReward)
        {
            case CharacterReward.GOODWILL:
                EventMapController.Instance.Player.Items.AddEquipment(new ItemData(175, Item.ItemType.Resource, 1));
                break;
            case CharacterReward.INSIGHT:
                EventMapController.Instance.Player.Items.AddEquipment(new ItemData(174, Item.ItemType.Resource, 1));
                break;
            case CharacterReward.RESOLVE:
                EventMapController.Instance.Player.Items.AddEquipment(new ItemData(172, Item.ItemType.Resource, 1));
                break;
        }
        // The checks short-circuit from left to right: items, then parameters, then gold; the
        // first one that fails sends the dialog to the second exit.
        if (!PlayerHaveItems() || !HaveParametrs() || !HaveGold())
        {
            DialogController.Instance.DialogHud.CloseDialog();
            DialogController.Instance.CurrentDialog.SetNextNode(Targets[1]);
            return;
        }
        DialogController.Instance.DialogHud.CloseDialog();
        DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
    }


    public override List<string> GetTextKeys()
    {
        List<string> keys = new List<string>();
        // The key has no dialog prefix, unlike the key CollectTextFields writes.
        keys.Add("n" + Id + "_f1");

        return keys;
    }

    public override void CollectTextFields(ref Dictionary<string, string> arr, ref List<int> nodeIDs, Dialog dialog, DialogNodeState state)
    {
        if (nodeIDs.Contains(Id))
        {
            nodeIDs.RemoveAt(nodeIDs.IndexOf(Id));

            // Same walk as the base version, but Text is added under d{dialog}_n{node}_f1 when the
            // node's State matches the requested one or Any is requested.
            if (State == state || state == DialogNodeState.Any)
            {
                arr.Add("d" + dialog.Id + "_n" + Id + "_f1", Text);
            }

            foreach (int id in Targets)
            {
                DialogNodeBase node = dialog.FindNode(id);
                if (node != null)
                {
                    node.CollectTextFields(ref arr, ref nodeIDs, dialog, state);
                }
            }
        }
    }

    public override void SetTextField(string fieldKey, string fieldValue)
    {
        if (fieldKey == "f1")
        {
            Text = fieldValue;
        }
    }

    /// <summary>
    /// Fewer than 43 characters gives 1, otherwise 1.5; for example, 42 characters returns 1f and
    /// 43 returns 1.5f.
    /// </summary>
    public float GetNodeHeight()
    {
        if (Text.ToCharArray().Length < 43)
        {
            return 1f;
        }
        return 1.5f;
    }

    /// <summary>
    /// Passes when GetEquipment finds an item for every listed ItemId; an empty NeedItems list
    /// passes.
    /// </summary>
    public bool PlayerHaveItems()
    {
        foreach (ItemData data in NeedItems)
        {
            var item = EventMapController.Instance.Player.Items.GetEquipment(data.ItemId);
            if (item == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each listed parameter must be at least its Value; a requirement of 5 fails with 4 and passes
    /// with 5. An empty list passes.
    /// </summary>
    public bool HaveParametrs()
    {
        foreach (NeedUnitParametrs needParam in NeedParametr)
        {
            var param = EventMapController.Instance.Player.Parametrs.GetParametr(needParam.Parametrs);
            if (param < needParam.Value)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Compares the ScramCurrent parameter with NeedGold; a NeedGold of 0 passes whenever the
    /// parameter is 0 or more.
    /// </summary>
    public bool HaveGold()
    {
        if (EventMapController.Instance.Player.Parametrs.GetParametr(UnitParametrs.ScramCurrent) < NeedGold)
        {
            return false;
        }

        return true;
    }
}
