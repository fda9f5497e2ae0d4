#!/usr/bin/env bash
# Installs what a clean machine lacks (Mono, NuGet packages), builds everything and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v mcs >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete >/dev/null
fi
dotnet build Game.slnx -v q -nologo
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -parallel all -noshadow -xml tests/bin/results.xml "$@"
python3 -c "import xml.etree.ElementTree as E; a = E.parse('tests/bin/results.xml').getroot().find('assembly'); print(a.get('passed') + ' passed, ' + a.get('failed') + ' failed')"
