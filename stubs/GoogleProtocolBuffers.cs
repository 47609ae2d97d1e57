// Stand-in for the Protocol Buffers library, which no registry here serves: SceneSwitcherListener
// only imports its namespace.
namespace Google.ProtocolBuffers
{
}
