using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalneTec
{
    /// <summary>
    /// Skyle, laikanti informaciją apie Cirkuliavimo įrankyje paspaustos skylutės
    /// pakeitimus.
    /// </summary>
    public struct HoleSaveStruct
    {
        /// <summary>
        /// Skylutės horizontali koordinatė.
        /// </summary>
        public int PositionX
        { get; set; }

        /// <summary>
        /// Skylutės vertikali koordinatė.
        /// </summary>
        public int PositionY
        { get; set; }

        /// <summary>
        /// Skylutės būsena iki pakeitimo.
        /// </summary>
        public HoleProperty SenaBusena
        { get; set; }

        /// <summary>
        /// Skylutės būsena po pakeitimo.
        /// </summary>
        public HoleProperty NaujaBusena
        { get; set; }
    }

    /// <summary>
    /// Klasė, atsakinga už Undo/Redo operacijas Cirkuliavimo įrankyje.
    /// </summary>
    public class OperationBuffer
    {
        /// <summary>
        /// Stekas, kuriame saugomi paspaustų skylučių pakeitimai.
        /// </summary>
        public Stack<HoleSaveStruct> UndoStekas
        { get; private set; }

        /// <summary>
        /// Stekas, kuriame numatomi pakeitimai.
        /// </summary>
        public Stack<HoleSaveStruct> RedoStekas
        { get; private set; }

        // Konstruktorius
        public OperationBuffer()
        {
            // Both stacks start empty, so Undo and Redo do nothing until the first NaujaOperacija
            // call.
            UndoStekas = new Stack<HoleSaveStruct>();
            RedoStekas = new Stack<HoleSaveStruct>();
        }

        /// <summary>
        /// Įrašo naują operaciją į Undo steką.
        /// </summary>
        /// <param name="operacija">Įvykusi operacija.</param>
        public void NaujaOperacija(HoleSaveStruct operacija)
        {
            // Each clicked hole is one entry. Undo pops entries in reverse click order, so the
            // newest change is reverted first.
            UndoStekas.Push(operacija);
            // Atlikus naują veiksmą, panaikinti visus numatomus pakeitimus
            RedoStekas.Clear(); 
        }

        /// <summary>
        /// Atšaukia paskutinę skylutės sujungimo operaciją.
        /// </summary>
        public void Undo()
        {
            // With nothing to undo, the call returns silently and neither stack changes.
            if (UndoStekas.Count == 0)
            {
                return;
            }

            // The entry moves to the Redo stack only after its hole has been reverted, so Redo
            // replays exactly what Undo took back.
            HoleSaveStruct operacija = UndoStekas.Pop();
            DarykUndoOperacija(operacija);
            RedoStekas.Push(operacija);

            // Atkurti įėjimo skylutę (Redo stekui įrašoma po išėjimo skylutės)
            if (operacija.NaujaBusena.Busena == holesState.outlet)
            {
                // An outlet entry is never undone alone. Recursing also pops the entry beneath it,
                // so one Undo reverts the outlet and the hole recorded before it. The recursion
                // stops at the first entry that is not an outlet.
                Undo(); 
            }
        }

        /// <summary>
        /// Atkuria paskutinę atšauktą skylutės sujungimo operaciją.
        /// </summary>
        public void Redo()
        {
            // With nothing to redo, the call returns silently and neither stack changes.
            if (RedoStekas.Count == 0)
            {
                return;
            }

            HoleSaveStruct operacija = RedoStekas.Pop();
            DarykRedoOperacija(operacija);
            UndoStekas.Push(operacija);

            // This expects exactly one CircuitingTool window to be open. SingleOrDefault throws if
            // there are several, and with none the dereference below fails.
            CircuitingTool componentWindow = Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault(); 

            // Per vieną veiksmą atkurti tik vienos kontūro skylutės būseną
            if ((operacija.NaujaBusena.TaskoN == componentWindow.TubesPerCircuit) && 
                (operacija.NaujaBusena.Busena != holesState.outlet))
            {
                // When the replayed hole carries the last point number of a circuit and is not the
                // outlet, the next Redo entry is replayed too. The pair then comes back in one
                // step, mirroring the paired Undo.
                Redo(); 
            }
        }

        /// <summary>
        /// Atšaukia skylutės atžymėjimą.
        /// </summary>
        /// <param name="operacija"></param>
        public void DarykUndoOperacija(HoleSaveStruct operacija)
        {
            // The hole is found by its canvas coordinates rather than by reference, so the entry
            // stays valid while the hole object lives on the canvas. First() throws if no hole
            // matches.
            CircuitingTool componentWindow =
                Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();

            Canvas mainCanvas = (Canvas)componentWindow.scrollCanvas.Content;

            // Gauti skylutę pagal koordinates
            TubeHole hole =
                mainCanvas.Children.OfType<TubeHole>().
                Where(t => t.Xpos == operacija.PositionX && t.Ypos == operacija.PositionY).First();

            // Nuimti storą juodą rėmelį paspaustoms skylutėms
            if (operacija.NaujaBusena.Busena == holesState.alreadyConnected)
            {
                // Only holes that reached alreadyConnected were given the thick frame, so only
                // those have it removed.
                CircuitingCanvas.RemoveRectangle(mainCanvas, hole);
            }

            // Atstatyti ankstesnes Undo procesas būsenas
            hole.CircuitNumber = operacija.SenaBusena.KonturoN;
            // The circuit and point numbers are restored for every entry, including outlets. The
            // state and the counters below are restored only for non-outlet entries.
            hole.PointNumber = operacija.SenaBusena.TaskoN;

            // Atnaujinti skaičiavimui reikalingus parametrus, kiek leidžia būsena
            if (operacija.NaujaBusena.Busena != holesState.outlet)
            {
                hole.holeState = operacija.SenaBusena.Busena;

                // TubesRemaining counts upward while undoing. When it reaches TubesPerCircuit it
                // wraps to 0, because a full circuit's worth remaining means no circuit is in
                // progress.
                componentWindow.TubesRemaining++;
                if (componentWindow.TubesRemaining == componentWindow.TubesPerCircuit)
                { componentWindow.TubesRemaining = 0; }

                // This subtracts the same CounterRate that Redo adds, so the running total stays
                // symmetric across Undo and Redo. An inlet adds no rate, whatever an earlier
                // connection left in its CounterRate.
                if (operacija.NaujaBusena.Busena == holesState.alreadyConnected)
                    componentWindow.totalCounterRate -= hole.CounterRate;

                if (operacija.NaujaBusena.TaskoN == componentWindow.TubesPerCircuit)
                {
                    // Undoing the hole that carried the last point number reopens that circuit, so
                    // the completed count drops by one.
                    componentWindow.CompletedCircuits--;
                }

                /// Nustatyti tariamam nuliui lygybę su nuliu - kad nebūtų padalinta
                /// iš tariamos nulinės reikšmės.
                if (Math.Abs(componentWindow.totalCounterRate) < 0.001)
                {
                    // Repeated adding and subtracting of doubles can leave a tiny residue instead
                    // of exact zero. Snapping it to 0 also skips the division below, whose divisor
                    // can be 0 at that point.
                    componentWindow.totalCounterRate = 0;
                    componentWindow.CounterFlowRate = 0;
                }
                else
                {
                    // Atnaujinti vidutinį greitį
                    int tubesConnected = 
                        componentWindow.CompletedCircuits * (componentWindow.TubesPerCircuit - 1) +
                        Math.Max(operacija.NaujaBusena.TaskoN - 2, 0);

                    // The divisor counts tubes still connected after the undo. Example:
                    // CompletedCircuits 2, TubesPerCircuit 4, TaskoN 3 gives 2·3 + max(3−2, 0) =
                    // 7. The undo uses TaskoN−2, while Redo uses TaskoN−1, because the undone
                    // point is no longer counted.
                    componentWindow.CounterFlowRate = 
                        componentWindow.totalCounterRate / tubesConnected;
                }
            }
        }

        /// <summary>
        /// Atkuria skylutės atžymėjimą.
        /// </summary>
        /// <param name="operacija"></param>
        public void DarykRedoOperacija(HoleSaveStruct operacija)
        {
            // This expects exactly one CircuitingTool window, as in DarykUndoOperacija.
            CircuitingTool componentWindow = Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();
            Canvas mainCanvas = (Canvas)componentWindow.scrollCanvas.Content;

            // Gauti skylutę pagal koordinates
            TubeHole hole = mainCanvas.Children.OfType<TubeHole>().
                Where(t => t.Xpos == operacija.PositionX && t.Ypos == operacija.PositionY).First();

            // Atstatyti vėlesnes Redo proceso būsenas
            hole.CircuitNumber = operacija.NaujaBusena.KonturoN;
            hole.PointNumber = operacija.NaujaBusena.TaskoN;
            // All three fields are taken from the new state, so replaying an entry never depends
            // on the hole's current values.
            hole.holeState = operacija.NaujaBusena.Busena;

            // Atnaujinti skaičiavimui reikalingus parametrus, kiek leidžia būsena
            if (hole.holeState == holesState.alreadyConnected)
            {
                // Only holes that become alreadyConnected get the frame and change the counters.
                // Inlet holes only reset TubesRemaining, and any other state changes nothing here.
                CircuitingCanvas.DrawRectangle(mainCanvas, hole);

                componentWindow.TubesRemaining--;
                componentWindow.totalCounterRate += hole.CounterRate;

                /// Nustatyti tariamam nuliui lygybę su nuliu - kad nebūtų padalinta 
                /// iš tariamos nulinės reikšmės.
                if (Math.Abs(componentWindow.totalCounterRate) < 0.001)
                {
                    componentWindow.totalCounterRate = 0;
                    componentWindow.CounterFlowRate = 0;
                }
                else
                {
                    // Atnaujinti vidutinį greitį
                    int tubesConnected =
                        componentWindow.CompletedCircuits * (componentWindow.TubesPerCircuit - 1) +
                        Math.Max(operacija.NaujaBusena.TaskoN - 1, 0);

                    // Here the replayed point is included in the count. Example: CompletedCircuits
                    // 2, TubesPerCircuit 4, TaskoN 3 gives 2·3 + 2 = 8. CompletedCircuits is
                    // raised only after this, so a circuit-closing point is not counted twice.
                    componentWindow.CounterFlowRate =
                        componentWindow.totalCounterRate / tubesConnected;
                }
                
                if (operacija.NaujaBusena.TaskoN == componentWindow.TubesPerCircuit)
                {
                    componentWindow.CompletedCircuits++;
                }
            }
            else if (hole.holeState == holesState.inlet)
            {
                // Placing an inlet starts a new circuit, and the inlet itself is one of its tubes,
                // so TubesPerCircuit−1 tubes remain.
                componentWindow.TubesRemaining = componentWindow.TubesPerCircuit - 1;
            }
        }
    }
}
