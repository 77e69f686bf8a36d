/*
 * Sets a flag when a body named player enters; nothing here clears it.
 */
using Godot;
using System;

public partial class helipad : Area2D
{
    public bool PlayerLanded = false;

    public void _on_body_entered(Node2D body)
    {
        if (String.Equals(body.Name, "player"))
        {
            PlayerLanded = true;
        }
    }
}
