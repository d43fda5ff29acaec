namespace Quest.Schema.Common.Scripter.Engine
{
}
