/*
 * Provides one clickable hole in the grid shown on the CircuitingTool window's canvas, where the
 * user builds circuits by clicking holes in order. Clicking a not-yet-connected hole does one of
 * two things. It starts a new circuit by making the hole an inlet through MakeInlet, or it extends
 * the current circuit from that circuit's highest-numbered hole when LeidziamasEjimas accepts the
 * step. Each change is first recorded in ct.buferis as a HoleSaveStruct. Counters kept on
 * CircuitingTool (CompletedCircuits, TubesRemaining, totalCounterRate, CounterFlowRate) are then
 * updated. Setting holeState fires OnHoleStateChanged, which restyles the ellipse.
 */
using System.Linq;

namespace RalneTec
{
	public partial class TubeHole	: System.Windows.Controls.UserControl, System.Windows.Markup.INameScope
	{
		public int Xpos;
		public int Ypos;

		/// <summary>
		/// Registered under the name "holeState" with notYetConnected as the default. WPF calls
		/// OnHoleStateChanged only when the value actually changes.
		/// </summary>
		public static System.Windows.DependencyProperty State = System.Windows.DependencyProperty.Register("holeState",
		typeof(RalneTec.holesState),
		typeof(RalneTec.TubeHole),
		new System.Windows.FrameworkPropertyMetadata(
		RalneTec.holesState.notYetConnected,
		new System.Windows.PropertyChangedCallback(OnHoleStateChanged)));

		public RalneTec.holesState holeState
		{ 
			get { return (RalneTec.holesState)GetValue(State); }
			set { SetValue(State, value); } 
		}

		public int PointNumber
		{
			get;
			set;
		}

		public int CircuitNumber
		{
			get;
			set;
		}

		public double CounterRate
		{
			get;
			set;
		}

		/// <summary>
		/// Inlet, outlet and blank grow the ellipse by 2 from its current size, while
		/// notYetConnected resets it to a fixed 8 by 8. alreadyConnected has no branch and leaves
		/// the look unchanged.
		/// </summary>
		static void OnHoleStateChanged(System.Windows.DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			RalneTec.TubeHole tubeHole = (RalneTec.TubeHole)sender;
			System.Windows.Shapes.Ellipse epel = tubeHole.myTubeHole;

			if (tubeHole.holeState == RalneTec.holesState.inlet)
			{
				epel.StrokeThickness = 3;
				epel.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
				epel.Height += 2;
				epel.Width += 2;
			}
			else if (tubeHole.holeState == RalneTec.holesState.notYetConnected)
			{
				epel.StrokeThickness = 0.5;
				epel.Width = 8;
				epel.Height = 8;
				epel.Fill = null;
			}
			else if (tubeHole.holeState == RalneTec.holesState.outlet)
			{
				epel.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
				epel.Height += 2;
				epel.Width += 2;
			}
			else if (tubeHole.holeState == RalneTec.holesState.blank)
			{
				// Builds a white square with a black X, drawn with a pen one tenth of the square's
				// width. A viewport of 0,0,1,1 in the default relative units stretches one tile
				// over the whole ellipse.
				System.Windows.Media.DrawingBrush drawingBrush = new System.Windows.Media.DrawingBrush();
				System.Windows.Media.GeometryDrawing whiteRectangle = new System.Windows.Media.GeometryDrawing(System.Windows.Media.Brushes.White, null,
					new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, 400, 400)));
				System.Windows.Media.GeometryGroup xGeometry = new System.Windows.Media.GeometryGroup();
				System.Windows.Media.LineGeometry geomA = new System.Windows.Media.LineGeometry();
				geomA.StartPoint = new System.Windows.Point(0, 0);
				geomA.EndPoint = new System.Windows.Point(400, 400);
				System.Windows.Media.LineGeometry geomB = new System.Windows.Media.LineGeometry();
				geomB.StartPoint = new System.Windows.Point(0, 400);
				geomB.EndPoint = new System.Windows.Point(400, 0);
				xGeometry.Children.Add(geomA);
				xGeometry.Children.Add(geomB);
				System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 40);
				System.Windows.Media.GeometryDrawing xDrawing = new System.Windows.Media.GeometryDrawing(null, pen, xGeometry);
				System.Windows.Media.DrawingGroup drawingGroup = new System.Windows.Media.DrawingGroup();
				drawingGroup.Children.Add(xDrawing);
				drawingBrush.Drawing = drawingGroup;
				drawingBrush.Viewport = new System.Windows.Rect(0, 0, 1, 1);
				epel.Fill = drawingBrush;
				epel.Height += 2;
				epel.Width += 2;
			}
		}

		/// <summary>
		/// Backing store for this control's own INameScope implementation.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, object> names =
			new System.Collections.Generic.Dictionary<string, object>();

		public TubeHole()
		{
			InitializeComponent();
		}

		object System.Windows.Markup.INameScope.FindName(string name)
		{
			object obj;
			// Unknown names leave obj at null, so FindName returns null instead of throwing.
			names.TryGetValue(name, out obj);
			return obj;
		}

		void System.Windows.Markup.INameScope.RegisterName(string name, object elementInScope)
		{
			// A duplicate name overwrites the earlier element instead of throwing.
			names[name] = elementInScope;
		}

		void System.Windows.Markup.INameScope.UnregisterName(string name)
		{
			// The key stays in the dictionary with a null value, so FindName returns null for it
			// afterwards.
			names[name] = null;
		}

		private void myTubeHole_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Thicker outline as a hover highlight, shown only on holes that are still free.
			if (holeState == holesState.notYetConnected)
				myTubeHole.StrokeThickness = 2;

			if (holeState == holesState.inlet)
			{
				CircuitingTool ct = System.Windows.Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();
				System.Windows.Controls.Canvas canvas = (System.Windows.Controls.Canvas)ct.scrollCanvas.Content;
				TubeHole prevHole;
				// Looks for the hole in this circuit whose PointNumber equals TubesPerCircuit.
				prevHole = canvas.Children.OfType<TubeHole>().Where(t => t.CircuitNumber == CircuitNumber)
					.Where(t => t.PointNumber == ct.TubesPerCircuit).FirstOrDefault();
			}
		}

		private void myTubeHole_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (holeState == holesState.notYetConnected)
				myTubeHole.StrokeThickness = 0.5;
		}

		private void Grid_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// Clears the hover highlight in the same way as MouseLeave.
			if (holeState == holesState.notYetConnected)
				myTubeHole.StrokeThickness = 0.5;
		}

		private void myTubeHole_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			ClickTubeHole();
		}

		private void ClickTubeHole()
		{
			RalneTec.TubeHole rightClickedTubeHole = this;

			// Only free holes react to clicks; later checks depend on this.
			if (rightClickedTubeHole.holeState != RalneTec.holesState.notYetConnected)
				return;

			RalneTec.TubeHole prevTubeHole = null;

			TubeHole[] ee;
			// SingleOrDefault expects at most one CircuitingTool window to be open.
			CircuitingTool ct = System.Windows.Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();
			System.Windows.Controls.Canvas canvas = (System.Windows.Controls.Canvas)ct.scrollCanvas.Content;
			ee = new RalneTec.TubeHole[canvas.Children.OfType<RalneTec.TubeHole>().Count()];
			ee = canvas.Children.OfType<RalneTec.TubeHole>().ToArray();
			System.Windows.Shapes.Ellipse epel = rightClickedTubeHole.myTubeHole;
			// circ is the highest circuit number on the canvas, and pointn is the highest point in
			// it. For example, if circuit 2 has points 1 to 3, prevTubeHole becomes point 3 of
			// circuit 2. If circ is 0, no circuit has been numbered, so prevTubeHole stays null.
			int circ = ee.Max(x => x.CircuitNumber);
			int pointn = ee.Where(y => y.CircuitNumber == circ).Max(z => z.PointNumber);
			if (circ > 0)
				prevTubeHole = ee.Where(x => x.CircuitNumber == circ).Where(y => y.PointNumber == pointn).First();

			// A new circuit is needed when none is in progress or when the last one ended in an
			// outlet or blank hole.
			if (prevTubeHole == null || prevTubeHole.holeState == RalneTec.holesState.outlet || prevTubeHole.holeState == holesState.blank)
			{
				//if we clicked on the first tube in a circuit
				if (rightClickedTubeHole.holeState != RalneTec.holesState.notYetConnected)
					return;

				//inlet is placed on the right hand side
				if (ct.inspSide.SelectedIndex == 0)
				{
					// An inlet is accepted only in the two outermost columns on the chosen side.
					// For example, with RowsNumber 6 only Xpos 5 or 6 qualify. Clicks anywhere
					// else do nothing.
					if (rightClickedTubeHole.Xpos == ct.RowsNumber ||
						rightClickedTubeHole.Xpos == ct.RowsNumber - 1)
					{
						MakeInlet(rightClickedTubeHole, ct);
					}
				}
				//inlet is placed on the left hand side
				else if (ct.inspSide.SelectedIndex == 1)
				{
					if (rightClickedTubeHole.Xpos == 1 ||
						rightClickedTubeHole.Xpos == 2)
					{
						MakeInlet(rightClickedTubeHole, ct);
					}
				}
				//inlet is placed on the top
				else
				{
					if (rightClickedTubeHole.Ypos == 1 ||
						rightClickedTubeHole.Ypos == 2)
					{
						MakeInlet(rightClickedTubeHole, ct);
					}
				}
			}
			else
			{
				// The step must be an allowed neighbour move. On success LeidziamasEjimas has also
				// set this hole's CounterRate, which is used on the next line.
				if (LeidziamasEjimas(ct.inspSide.SelectedIndex, ct.TubesPerCircuit, ct.RowsNumber, prevTubeHole, rightClickedTubeHole)!=true)
					return;

				ct.totalCounterRate = ct.totalCounterRate + CounterRate;

				HoleSaveStruct savedHoleState;

				// The old values are captured here, before the fields below are overwritten, so
				// the buffer entry holds both states.
				savedHoleState = new HoleSaveStruct()
				{
					NaujaBusena = new HoleProperty(RalneTec.holesState.alreadyConnected,
						prevTubeHole.CircuitNumber,
						prevTubeHole.PointNumber + 1),
					SenaBusena = new HoleProperty(rightClickedTubeHole.holeState,
						rightClickedTubeHole.CircuitNumber,
						rightClickedTubeHole.PointNumber),
					PositionX = rightClickedTubeHole.Xpos,
					PositionY = rightClickedTubeHole.Ypos
				};

				ct.buferis.NaujaOperacija(savedHoleState);

				rightClickedTubeHole.PointNumber = prevTubeHole.PointNumber + 1;
				rightClickedTubeHole.CircuitNumber = prevTubeHole.CircuitNumber;
				rightClickedTubeHole.holeState = RalneTec.holesState.alreadyConnected;
				// Draws the connection on the canvas once the hole carries its new numbers.
				CircuitingCanvas.DrawRectangle(canvas, rightClickedTubeHole);

				ct.TubesRemaining -= 1;

				// Averages the counter rate over all connections made so far. Each completed
				// circuit contributes TubesPerCircuit - 1 connections, and the current circuit
				// contributes PointNumber - 1. For example, with TubesPerCircuit 4, one completed
				// circuit and a new PointNumber of 3, the divisor is 3 + 2 = 5. PointNumber is at
				// least 2 here, so the divisor is never zero.
				ct.CounterFlowRate = ct.totalCounterRate / ((ct.CompletedCircuits * (ct.TubesPerCircuit - 1)) +
					rightClickedTubeHole.PointNumber - 1);

				// If the previous hole was the second-to-last point, this hole is the circuit's
				// last one. For example, with TubesPerCircuit 4, a previous point of 3 makes this
				// hole point 4. A second buffer entry records the change from alreadyConnected to
				// outlet.
				if (prevTubeHole != null && prevTubeHole.PointNumber == ct.TubesPerCircuit - 1)
				{
					HoleSaveStruct savedHoleState1;

					savedHoleState1 = new HoleSaveStruct()
					{
						NaujaBusena = new HoleProperty(RalneTec.holesState.outlet,
							prevTubeHole.CircuitNumber,
							prevTubeHole.PointNumber + 1),
						SenaBusena = new HoleProperty(rightClickedTubeHole.holeState,
							rightClickedTubeHole.CircuitNumber,
							rightClickedTubeHole.PointNumber),
						PositionX = rightClickedTubeHole.Xpos,
						PositionY = rightClickedTubeHole.Ypos
					};

					ct.buferis.NaujaOperacija(savedHoleState1);

					rightClickedTubeHole.holeState = RalneTec.holesState.outlet;
					// The next MakeInlet numbers its circuit from this count.
					ct.CompletedCircuits += 1;
				}
			}
		}

		/// <summary>
		/// Turns a free hole into point 1 of circuit CompletedCircuits + 1, recording the change in
		/// the buffer first.
		/// </summary>
		private void MakeInlet(RalneTec.TubeHole rightClickedTubeHole, CircuitingTool ct)
		{
			HoleSaveStruct savedHoleState;

			savedHoleState = new HoleSaveStruct()
			{
				NaujaBusena = new HoleProperty(RalneTec.holesState.inlet,
					ct.CompletedCircuits + 1,
					1),
				SenaBusena = new HoleProperty(rightClickedTubeHole.holeState,
					rightClickedTubeHole.CircuitNumber,
					rightClickedTubeHole.PointNumber),
				PositionX = rightClickedTubeHole.Xpos,
				PositionY = rightClickedTubeHole.Ypos
			};

			ct.buferis.NaujaOperacija(savedHoleState);

			rightClickedTubeHole.PointNumber = 1;
			// The running total is cleared only when the first circuit starts. Later circuits add
			// to it, so CounterFlowRate averages over all circuits.
			ct.totalCounterRate = ct.CompletedCircuits == 0 ? 0d : ct.totalCounterRate;
			rightClickedTubeHole.CircuitNumber = ct.CompletedCircuits + 1;
			rightClickedTubeHole.holeState = RalneTec.holesState.inlet;

			// The inlet itself counts as one tube, so one fewer remains.
			ct.TubesRemaining = ct.TubesPerCircuit - 1;
		}

		/// <summary>
		/// Returns whether the clicked hole may follow previousTubeHole and, if so, sets the
		/// clicked hole's CounterRate. The offsets are mutually exclusive, so at most one tarpine
		/// value from 1 to 8 is set. These cover a move of 2 along X, a move of 2 along Y, or a
		/// diagonal of 1 and 1. Any other offset is rejected.
		/// </summary>
		private bool LeidziamasEjimas(int inspSide, int tubesPerCicuit, int rowsNumber, RalneTec.TubeHole previousTubeHole, TubeHole rightClickedTubeHole)
		{
			int tarpine = 0;
			//atstumas x = 2 tik x1, y1
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos - 2 &&
				rightClickedTubeHole.Ypos == previousTubeHole.Ypos)
				tarpine = 1;
			//atstumas x = 1, y = 1 tik view'e x2 ir y1
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos - 1 && rightClickedTubeHole.Ypos == previousTubeHole.Ypos - 1)
				tarpine = 2;
			//atstumas  x = 0, y = 2 tik y2, or x2, y4
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos && rightClickedTubeHole.Ypos == previousTubeHole.Ypos - 2)
				tarpine = 3;
			//atstumas x = 1, y = 1 tik x1, y2 ir view x3 y1
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos + 1 && rightClickedTubeHole.Ypos == previousTubeHole.Ypos - 1)
				tarpine = 4;
			//atstumas x = 2 tik x2, y1
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos + 2 && rightClickedTubeHole.Ypos == previousTubeHole.Ypos)
				tarpine = 5;
			//atstumas x = 1, y = 1 tik view'e x3, y2 ir view x3 y1
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos + 1 && rightClickedTubeHole.Ypos == previousTubeHole.Ypos + 1)
				tarpine = 6;
			//atstumas x = 0, y = 2 x1, y2 ir x3 y3
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos && rightClickedTubeHole.Ypos == previousTubeHole.Ypos + 2)
				tarpine = 7;
			//atstumas x = 1, y = 1 tik view'e x2, y2 ir view x3 y1
			if (rightClickedTubeHole.Xpos == previousTubeHole.Xpos - 1 && rightClickedTubeHole.Ypos == previousTubeHole.Ypos + 1)
				tarpine = 8;

			if (tarpine == 0)
				return false;

			// When the clicked hole would close the circuit, it must lie in the two outermost
			// columns or rows opposite the inlet side. For inlet side 0 that means Xpos 1 or 2,
			// for side 1 Xpos rowsNumber or rowsNumber - 1, and for side 2 Ypos rowsNumber or
			// rowsNumber - 1. These checks run before any CounterRate is assigned, so a rejection
			// leaves the rate unchanged.
			if (previousTubeHole.PointNumber == tubesPerCicuit - 1 &&
				inspSide == 0 && rightClickedTubeHole.Xpos != 1 && rightClickedTubeHole.Xpos != 2)
				return false;
			if (previousTubeHole.PointNumber == tubesPerCicuit - 1 &&
				inspSide == 1 && rightClickedTubeHole.Xpos != rowsNumber && rightClickedTubeHole.Xpos != rowsNumber - 1)
				return false;
			if (previousTubeHole.PointNumber == tubesPerCicuit - 1 &&
				inspSide == 2 && rightClickedTubeHole.Ypos != rowsNumber && rightClickedTubeHole.Ypos != rowsNumber - 1)
				return false;


			//inspSide.SelectedIndex == 0 - right hand side inlet
			if (inspSide == 0)
			{
				// Right-side inlet: moving toward lower Xpos scores positive, moving toward higher
				// Xpos scores negative, and a move to lower Ypos scores 0. Any move to higher Ypos
				// is rejected.
				if (tarpine == 1)
					rightClickedTubeHole.CounterRate = 100;
				else if (tarpine == 2)
					rightClickedTubeHole.CounterRate = 66.66666;
				else if (tarpine == 3)
					rightClickedTubeHole.CounterRate = 0;
				else if (tarpine == 4)
					rightClickedTubeHole.CounterRate = -66.66666;
				else if (tarpine == 5)
					rightClickedTubeHole.CounterRate = -100;
				else if (tarpine == 6)
					return false;
				else if (tarpine == 7)
					return false;
				else if (tarpine == 8)
					return false;
			}
			//inspSide.SelectedIndex == 1 - left hand side inlet
			else if (inspSide == 1)
			{
				// Left-side inlet mirrors the right-side case. Moving toward higher Xpos scores
				// positive, and moves to higher Ypos are rejected.
				if (tarpine == 1)
					rightClickedTubeHole.CounterRate = -100;
				else if (tarpine == 2)
					rightClickedTubeHole.CounterRate = -66.66666;
				else if (tarpine == 3)
					rightClickedTubeHole.CounterRate = 0;
				else if (tarpine == 4)
					rightClickedTubeHole.CounterRate = 66.66666;
				else if (tarpine == 5)
					rightClickedTubeHole.CounterRate = 100;
				else if (tarpine == 6)
					return false;
				else if (tarpine == 7)
					return false;
				else if (tarpine == 8)
					return false;
			}
			//inspSide.SelectedIndex == 2 - top inlet
			else
			{
				// Top inlet: horizontal moves score 0, moves to higher Ypos score positive (100
				// straight, 66.66666 diagonal), and moves to lower Ypos are rejected.
				if (tarpine == 1)
					rightClickedTubeHole.CounterRate = 0;
				else if (tarpine == 2)
					return false;
				else if (tarpine == 3)
					return false;
				else if (tarpine == 4)
					return false;
				else if (tarpine == 5)
					rightClickedTubeHole.CounterRate = 0;
				else if (tarpine == 6)
					rightClickedTubeHole.CounterRate = 66.66666;
				else if (tarpine == 7)
					rightClickedTubeHole.CounterRate = 100;
				else if (tarpine == 8)
					rightClickedTubeHole.CounterRate = 66.66666;
			}

			return true;
		}
	}
}
