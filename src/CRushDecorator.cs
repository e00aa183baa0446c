/*
 * Decorator that adds nothing beyond wrapping an entity; attribute marks Battle mode.
 */
using UnityEngine;

[ValidGameModes(CGameManager.eMode.Battle)]
public class CRushDecorator : CGameEntityDecorator {
    public CRushDecorator(CGameEntity toDecorate) : base(toDecorate) {
    }
}
