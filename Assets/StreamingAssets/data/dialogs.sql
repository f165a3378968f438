-- Dialogs: a Dialog as XML, nodes linked by Id through Targets, node 0 first. Their texts are lines of
-- Assets/Resources/locale.txt keyed "d<dialog id>_<field>": f1 the name, f2 the intro (CharacterReplica),
-- f3 the final replica, n<node id>_f2 a replica's text (n<node id>_f1 an answer's text). Node types are the
-- xsi:type names listed on DialogNodeBase; elements left out keep the node's defaults. One INSERT a dialog.

-- Dialog 1, the first stop: a replica, then the next-stop button.
INSERT INTO dialog (id, description) VALUES (1, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Name>first_stop</Name><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>1</Id><Targets><int>2</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>2</Id></DialogNodeBase>
</Nodes></Dialog>');
