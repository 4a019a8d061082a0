#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build tests/DalvaVel.Tests -v q -nologo -clp:ErrorsOnly
cd tests/DalvaVel.Tests/bin/Debug/net48
timeout 900 xvfb-run -a -s "-screen 0 1280x1024x24" env MONO_IOMAP=all \
	mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" DalvaVel.Tests.dll "$@"
