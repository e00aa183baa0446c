/*
 * Gadget rows get only the shared entity datums, and gadget views get only the shared view datums.
 */
using System;
using System.Collections.Generic;

public class BlueprintParserEntityGadget : BlueprintParserEntity
{
	public BlueprintParserEntityGadget(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityGadgetView : BlueprintParserEntityView
{
	public BlueprintParserEntityGadgetView(string id) : base(id)
	{
	}
}
