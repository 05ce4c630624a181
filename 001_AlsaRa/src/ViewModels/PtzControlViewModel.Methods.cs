/*
 * Maps each PTZ button to a single camera command. Move and SetScrollRates both send the two Force
 * components, formatted with the invariant culture so 0.5 stays "0.5" under any locale. Step
 * motion is sent as 1 or 0.
 */
using System;

public sealed partial class PtzControlViewModel
{
    private void Move() => this.Send(FormattableString.Invariant($"PTZMove {this.Force.X} {this.Force.Y}"));

    private void PanLeft() => this.Send("PTZPanLeft");

    private void PanRight() => this.Send("PTZPanRight");

    private void SetScrollRates() => this.Send(FormattableString.Invariant($"PTZScrollRates {this.Force.X} {this.Force.Y}"));

    private void StepMotionAction() => this.Send("PTZStepMotion " + (this.StepMotion ? 1 : 0));

    private void StopPTZ() => this.Send("PTZStop");

    private void TiltDown() => this.Send("PTZTiltDown");

    private void TiltUp() => this.Send("PTZTiltUp");

    private void ZoomIn() => this.Send("PTZZoomIn");

    private void ZoomInStep() => this.Send("PTZZoomInStep");

    private void ZoomStop() => this.Send("PTZZoomStop");

    private void ZoomOut() => this.Send("PTZZoomOut");

    private void ZoomOutStep() => this.Send("PTZZoomOutStep");

    /// <summary>
    /// The send is not awaited; each method returns without waiting for it to finish.
    /// </summary>
    private void Send(string command) => _ = this._communicator.SendAsync(command);
}
