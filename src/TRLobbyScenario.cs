/*
 * Declares no members, so it behaves exactly as TRBattleScenario under its own type name.
 */
using UnityEngine;
using JALRODEX;

public class TRLobbyScenario :
    TRBattleScenario
{
}
