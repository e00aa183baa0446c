/*
 * Decorator that adds nothing beyond wrapping an entity; attribute marks Battle mode.
 */
using UnityEngine;

[ValidGameModes(CGameManager.eMode.Battle)]
public class CCancelDecorator : CGameEntityDecorator {
    public CCancelDecorator(CGameEntity toDecorate) : base(toDecorate) {
    }
}
