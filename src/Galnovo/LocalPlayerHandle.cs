/*
 * Binds a player handle to a PlayerInputs set over INPUT_ENUM, forwarding enabling and the
 * per-frame update to it.
 */
using System;
using UnityEngine;

namespace Galnovo
{
public class LocalPlayerHandle<INPUT_ENUM> : PlayerHandle where INPUT_ENUM : struct, IConvertible
{
	public PlayerInputs<INPUT_ENUM> Inputs { get; private set; }

	public LocalPlayerHandle(PlayerId ident, PlayerInput.IExternalInput externalInput = null) : base(ident)
	{
		// Non-zero ids prefix every input name with the "[PlayerId: Value=n]" text from ToString.
		Inputs = new PlayerInputs<INPUT_ENUM>(Ident.Value != 0 ? Ident.ToString() : "", externalInput);
	}

	public override void SetEnabled(bool value, object owner)
	{
		Inputs.SetEnabled(value, owner);
	}

	protected override void Update(float deltaTime)
	{
        PlayerInputs<INPUT_ENUM>.FriendProxy.Update(Inputs, deltaTime);
	}
}
}
