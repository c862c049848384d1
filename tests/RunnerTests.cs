// Jobs 6 to 10 (run and jump, gravity switch, boost, stun, power-ups) and the rules they rest on.
public class RunnerTests : World
{
}
