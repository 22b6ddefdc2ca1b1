#!/usr/bin/env bash
# Usage: stubs/lan.sh COMMAND...
# The LAN of the devices, on this machine alone: two network namespaces joined by a veth pair.
# The device stand-in (stubs/DeviceStandIn, playing stubs/devices.txt) runs in one, COMMAND in the
# other, so IPToolLite's broadcasts to 255.255.255.255:3972 reach only the stand-in. Needs root.
set -u
here=$(cd "$(dirname "$0")" && pwd)
app=iptool-app-$$ devices=iptool-devices-$$
standin=

cleanup() {
    [ -n "$standin" ] && kill "$standin" 2>/dev/null && wait "$standin" 2>/dev/null
    ip netns del "$app" 2>/dev/null
    ip netns del "$devices" 2>/dev/null
}
trap cleanup EXIT
trap 'exit 130' INT TERM

set -e
ip netns add "$app"
ip netns add "$devices"
# A virtual adapter with no gateway, listed before veth0, as a VPN or host-only adapter is on a PC.
ip -n "$app" link add vpn0 type veth peer name vpn1
ip -n "$app" addr add 192.168.39.1/24 dev vpn0
ip -n "$app" link set vpn0 up
ip -n "$app" link set vpn1 up
ip link add veth0 netns "$app" type veth peer name veth0 netns "$devices"
ip -n "$devices" addr add 10.39.72.254/24 dev veth0
ip -n "$app" addr add 10.39.72.1/24 dev veth0
for ns in "$app" "$devices"; do
    ip -n "$ns" link set lo up
    ip -n "$ns" link set veth0 up
done
# NetworkInfo.populateMyNetworkInfo takes the interface that has a gateway.
ip -n "$app" route add default via 10.39.72.254

ip netns exec "$devices" mono "$here/DeviceStandIn/bin/Debug/net48/DeviceStandIn.exe" "$here/devices.txt" &
standin=$!
for _ in $(seq 50); do
    ip netns exec "$devices" ss -Hlun 'sport = :3972' | grep -q . && break
    sleep 0.2
done
set +e

ip netns exec "$app" "$@"
