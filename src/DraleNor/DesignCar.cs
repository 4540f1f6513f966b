/*
 * Holds three third-stage tool handlers keyed by ToolsThird, each built with the scene transform
 * and this owner. ChangeStateTool picks the active handler and calls its CreatingTexture. Update
 * and FixedUpdate forward to that handler unless the car is paused or no handler has been chosen
 * yet. DesignCar is not a MonoBehaviour, so other code has to call these two methods.
 */
using System.Collections.Generic;
using UnityEngine;


using UnityEngine.UI;

namespace DraleNor
{
    public class DesignCar
    {
        public bool IsRepair { get; private set; }
        public Transform ObjScen { get; private set; }

        private Enumerators.ToolsThird _stateTool;
        private Dictionary<Enumerators.ToolsThird, IObjectScenThird> _objectScenThirds;

        private IObjectScenThird _activeTool;
        public IObjectScenThird ActiveTool { get { return _activeTool; } }

        public bool IsPause { get; set; }

        public DesignCar(Transform obj, GameCar car)
        {
            ObjScen = obj;

            // Starts true, and nothing in this class changes it.
            IsRepair = true;

            IsPause = false;

            _stateTool = Enumerators.ToolsThird.PAINTING;
            _objectScenThirds = new Dictionary<Enumerators.ToolsThird, IObjectScenThird>();
            _objectScenThirds.Add(Enumerators.ToolsThird.PAINTING, new PaintCar(ObjScen, this));
            _objectScenThirds.Add(Enumerators.ToolsThird.PAINT_STICKERS, new PaintStickersCar(ObjScen, this));
            _objectScenThirds.Add(Enumerators.ToolsThird.SUBSTITUTION, new SubstitutionDiscCar(ObjScen, this));
        }

        public void ChangeStateTool(Enumerators.ToolsThird state)
        {
            _stateTool = state;
            // The indexer throws KeyNotFoundException for any ToolsThird value other than the
            // three registered in the constructor.
            _activeTool = _objectScenThirds[_stateTool];
            _activeTool.CreatingTexture();
        }

        public PaintCar GetPaintCar()
        {
            // The `as` cast yields null if the PAINTING entry is not a PaintCar; the constructor
            // stores a PaintCar there.
            return _objectScenThirds[Enumerators.ToolsThird.PAINTING] as PaintCar;
        }

        public void Update()
        {
            if (IsPause)
            {
                return;
            }

            // _activeTool stays null until the first ChangeStateTool, even though _stateTool
            // starts as PAINTING.
            if (_activeTool == null)
            {
                return;
            }

            _activeTool.Update();
        }

        public void FixedUpdate()
        {
            if (IsPause)
            {
                return;
            }

            if (_activeTool == null)
            {
                return;
            }
            _activeTool.FixedUpdate();
        }
    }
}
